/*
 * Stand-in for kernel32's Wow64EnableWow64FsRedirection, for running the Support Center's code
 * under Mono on a system without WOW64 (the tests). There is no WOW64 file system redirection to
 * switch, so the call fails as it does on such a system: it returns FALSE.
 * Built by .ci/run into libkernel32stub.so; the test project maps the import to it with a dllmap.
 */
int Wow64EnableWow64FsRedirection(int enable)
{
    (void)enable;
    return 0;
}
