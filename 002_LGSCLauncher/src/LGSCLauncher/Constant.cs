/*
 * Gathers integer window-message and power-event codes as compile-time constants. The two custom
 * codes are fixed offsets above WM_USER, so changing WM_USER shifts both.
 */
namespace LGSCLauncher
{
    static class Constant
    {
        public const int WM_USER = 1024;
        public const int WM_WINDOWNORMAL = WM_USER + 0x12D;

        public const int WM_POWERBROADCAST = 0x0218;

        public const int PBT_APMSUSPEND = 0x4;

        public const int PBT_APMRESUMEAUTOMATIC = 0x12;
        public const int PBT_APMRESUMESUSPEND = 0x7;

        //device 
        public const int WM_DEVICECHANGE = 0x0219;

        public const int WM_LGSC = WM_USER + 0x65; //for LGSC
    }
}
