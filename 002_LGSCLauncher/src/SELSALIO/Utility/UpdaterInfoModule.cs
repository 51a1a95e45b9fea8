/*
 * Fetches update metadata as XML from a configurable server and reports the outcome through a
 * PropertyChanged-style event. Construction reads a key=value settings file that can override the
 * server URL, the XML file names and the flags, then reads the installed version from the
 * registry. StartGetServerInfoThread launches a watchdog thread, which launches the fetch thread
 * and, after a fixed wait, aborts a fetch that is still running. The fetch downloads the item list
 * and keeps only items of one type that are newer than the installed version. It sorts them in
 * ascending order with UpdaterUtil.CompareHawkeyeVersion and stores them for GetUpdateInfoList.
 * gSvrSuccessFlag and gUpdateInfoList are written by the fetch thread and read by the watchdog and
 * by callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using LGSCLauncher;
using System.Xml;
using Microsoft.Win32;

namespace SELSALIO.Utility
{
    class UpdaterInfoModule
    {
        /// <summary>
        /// Created lazily by Instance. The public constructor can still make separate instances,
        /// and those share the static settings below.
        /// </summary>
        private static UpdaterInfoModule instance = null;

        /// <summary>
        /// Raised from background threads, with the delegate itself as sender. PropertyName is
        /// GET_UPDATE_INFO_SUCCESS, NO_UPDATE, Server_Connect_Fail or Server_Connect_Timeout, so
        /// handlers that touch UI must marshal to their own thread.
        /// </summary>
        public event PropertyChangedEventHandler EventUpdaterInfoModule;
        private int gUpdaterRunningMode;
        private string gProgramVersion;
        private Thread gTimeoutGetServerInfoThread;
        private Thread gGetServerInfoThread;

        /// <summary>
        /// Set by the fetch thread from GetUpdateInfo's result. The watchdog reads it to decide
        /// whether to report a timeout.
        /// </summary>
        private bool gSvrSuccessFlag = false;


        private Dictionary<string, string> gOtaIdTableDictionary;
        private List<UPDATE_INFO_T> gUpdateInfoList;
        private List<DB_EXCEPTION_INFO_T> gDbExceptionInfoList;

        /// <summary>
        /// Seconds the watchdog waits before checking the fetch. It is multiplied by 1000 for
        /// Thread.Sleep.
        /// </summary>
        static private int SERVER_CHECK_SEC_TIME = 120;
        /// <summary>
        /// Looked up first relative to the current directory, then under the common application
        /// data folder.
        /// </summary>
        static private string CONFIG_INI_FILE = "homedrive.ini";
        /// <summary>
        /// This and the following static defaults can be overwritten by ReadConfigIniFile. Because
        /// they are static, an override applies to every instance.
        /// </summary>
        static private string UPDATE_SERVER_URL = "http://update-server.example/SC/UPDATE";
        static private string OTA_ID_TABLE_XML = "ota_id_table.xml";
        static private string UPDATE_INFO_XML = "update_info.xml";
        static private string DB_EXCEPTION_INFO_XML = "db_exception_info.xml";
        static private bool UPDATE_DEBUG_ENABLE = false;
        /// <summary>
        /// An instance field, unlike the static settings, so only the instance whose constructor
        /// read the file sees it as true.
        /// </summary>
        private bool EPK_ONLY_ONE_UPDATE_MODE = false;

        public enum OptionStatus
        {
            HawkeyeMode = 0,
            LiuMode,
            EpkManualUpdateMode
        }

        public UpdaterInfoModule()
        {
            gOtaIdTableDictionary = new Dictionary<string, string>();
            gUpdateInfoList = new List<UPDATE_INFO_T>();
            gDbExceptionInfoList = new List<DB_EXCEPTION_INFO_T>();
            gUpdaterRunningMode = (int)UpdaterInfoModule.OptionStatus.LiuMode;
            // Settings must be read before anything builds a request URL from the static fields.
            // The version read next is the baseline that GetUpdateInfo compares server versions
            // against.
            ReadConfigIniFile();

            this.gProgramVersion = ReadProgramVersionRegistry();
            gSvrSuccessFlag = false;
        }

        public bool getgSvrSuccessFlag()
        {
            return gSvrSuccessFlag;
        }

        public static UpdaterInfoModule Instance
        {
            get
            {
                // 객체가 없을 때만 생성.
                if (instance == null)
                {
                    instance = new UpdaterInfoModule();
                }

                return instance;
            }
        }
        /// <summary>
        /// Returns "NA" when the key or value is missing: OpenSubKey yields null for an absent key,
        /// the next GetValue then throws, and the catch keeps the default. With "NA" as the
        /// installed version, every CompareHawkeyeVersion call fails to parse and returns false, so
        /// no update is listed.
        /// </summary>
        private String ReadProgramVersionRegistry()
        {
            String gProgramVersion = "NA";
            try
            {

                RegistryKey reg_key = Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Parameters", RegistryKeyPermissionCheck.ReadSubTree);

                if (reg_key.GetValue("Version") != null)
                {
                    gProgramVersion = reg_key.GetValue("Version").ToString();
                }

                reg_key.Close();

            }
            catch (Exception e)
            {


            }

            return gProgramVersion;

        }

        /// <summary>
        /// Returns the live list, not a copy. A later successful fetch clears this list object
        /// before swapping in a new one, so a caller still holding it sees it emptied.
        /// </summary>
        public List<UPDATE_INFO_T> GetUpdateInfoList()
        {
            return gUpdateInfoList;
        }

        public String GetProgramVersion()
        {
            return this.gProgramVersion;
        }

        public bool get_UPDATE_DEBUG_ENABLE()
        {
            return UpdaterInfoModule.UPDATE_DEBUG_ENABLE;
        }
        /// <summary>
        /// Parses key=value lines. Blank lines, lines starting with # and lines without = are
        /// skipped, and unknown keys are ignored. A repeated key overwrites the earlier value. A
        /// missing file or any read error leaves the defaults unchanged.
        /// </summary>
        private void ReadConfigIniFile()
        {
            string[] LINE = null;
            string CONFIG_INI_FILE_PATH = CONFIG_INI_FILE;

            try
            {
                if (System.IO.File.Exists(CONFIG_INI_FILE_PATH) == false)
                {

                    // Falls back to the common application data folder. An empty path means
                    // neither location has the file and nothing is read.
                    CONFIG_INI_FILE_PATH = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SELSALIO Software\SELSALIO HomeDrive\" + CONFIG_INI_FILE_PATH;
                    if (System.IO.File.Exists(CONFIG_INI_FILE_PATH) == false)
                    {
                        CONFIG_INI_FILE_PATH = "";
                    }
                }

                if (CONFIG_INI_FILE_PATH != "")
                {
                    LINE = System.IO.File.ReadAllLines(CONFIG_INI_FILE_PATH);
                    foreach (string data in LINE)
                    {
                        if (String.IsNullOrEmpty(data) || data.StartsWith("#") || data.Contains("=") == false)
                            continue;

                        // Splits at the first '=', so the value may itself contain '=': "A = b=c"
                        // gives key "A" and value "b=c".
                        int itr = data.IndexOf('=');

                        var key = data.Substring(0, itr).Trim();
                        var value = data.Substring(itr + 1).Trim();

                        if (key == "UPDATE_SERVER_URL")
                        {

                            UpdaterInfoModule.UPDATE_SERVER_URL = value;
                        }

                        if (key == "UPDATE_INFO_XML")
                        {

                            UpdaterInfoModule.UPDATE_INFO_XML = value;
                        }

                        if (key == "DB_EXCEPTION_INFO_XML")
                        {

                            UpdaterInfoModule.DB_EXCEPTION_INFO_XML = value;
                        }

                        if (key == "OTA_ID_TABLE_XML")
                        {

                            UpdaterInfoModule.OTA_ID_TABLE_XML = value;
                        }

                        if (key == "UPDATE_DEBUG_ENABLE")
                        {
                            // Only these three spellings turn the flag on. Any other value leaves
                            // it as it was, and nothing here sets it back to false.
                            if (value == "TRUE" || value == "True" || value == "true")
                            {
                                UpdaterInfoModule.UPDATE_DEBUG_ENABLE = true;
                            }
                        }

                        if (key == "EPK_ONLY_ONE_UPDATE_MODE")
                        {
                            if (value == "TRUE" || value == "True" || value == "true")
                            {
                                EPK_ONLY_ONE_UPDATE_MODE = true;
                            }
                        }
                    }
                }
            
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returns at once; results arrive only through EventUpdaterInfoModule. Each call creates
        /// new threads and replaces the stored thread references, so StopGetServerInfoThread only
        /// reaches the latest pair.
        /// </summary>
        public void StartGetServerInfoThread(bool hawkeye_exit)
        {
            gTimeoutGetServerInfoThread = new Thread(new ParameterizedThreadStart(threadTimeoutGetServerInfo));
            gTimeoutGetServerInfoThread.IsBackground = true;
            gTimeoutGetServerInfoThread.Start(hawkeye_exit);
        }

        /// <summary>
        /// Aborts whichever threads exist. Before any start, both fields are null and nothing
        /// happens.
        /// </summary>
        public void StopGetServerInfoThread()
        {
            if( gTimeoutGetServerInfoThread != null)
            {
                gTimeoutGetServerInfoThread.Abort();
            }
            if (gGetServerInfoThread != null)
            {
                gGetServerInfoThread.Abort();
            }
        }

        /// <summary>
        /// Runs on the watchdog thread. It starts the fetch, then sleeps the full
        /// SERVER_CHECK_SEC_TIME even when the fetch finishes early; with the default of 120 that
        /// is 120000 ms.
        /// </summary>
        private void threadTimeoutGetServerInfo(object _hawkeye_exit)
        {
            bool hawkeye_exit = (bool) _hawkeye_exit;
            
            gGetServerInfoThread = new Thread(new ParameterizedThreadStart(threadGetServerInfo));
            gGetServerInfoThread.IsBackground = true;
            gGetServerInfoThread.Start(hawkeye_exit);

            // 2분 후에 체크 기능
            Thread.Sleep(SERVER_CHECK_SEC_TIME * 1000);

            // A fetch that has already ended has reported its own failure.
            if (gSvrSuccessFlag == false && gGetServerInfoThread.IsAlive)
            {
                // An aborted fetch raises none of its own events, so the timeout event below is
                // the only report of this run.
                gGetServerInfoThread.Abort();
                if (EventUpdaterInfoModule != null)
                {
                    EventUpdaterInfoModule(EventUpdaterInfoModule, new PropertyChangedEventArgs("Server_Connect_Timeout"));
                }
            }
        }

        /// <summary>
        /// Raises exactly one event per completed run: success with items, success with an empty
        /// list, or failure. The flag is written before the event, so a handler that calls
        /// getgSvrSuccessFlag sees the new value.
        /// </summary>
        private void threadGetServerInfo(object _hawkeye_exit)
        {
            bool hawkeye_exit = (bool)_hawkeye_exit;

            gSvrSuccessFlag = GetUpdateInfo(gProgramVersion);
            if (gSvrSuccessFlag)
            {
                if (gUpdateInfoList.Count > 0)
                {
                    if (EventUpdaterInfoModule != null)
                    {
                        EventUpdaterInfoModule(EventUpdaterInfoModule, new PropertyChangedEventArgs("GET_UPDATE_INFO_SUCCESS"));
                    }
                }
                else
                {
                    if (EventUpdaterInfoModule != null)
                    {
                        EventUpdaterInfoModule(EventUpdaterInfoModule, new PropertyChangedEventArgs("NO_UPDATE"));
                    }
                }
            }
            else
            {
                if (EventUpdaterInfoModule != null)
                {
                    EventUpdaterInfoModule(EventUpdaterInfoModule, new PropertyChangedEventArgs("Server_Connect_Fail"));
                }
            }
        }

        /// <summary>
        /// Returns the InnerText of the last direct child named key, or "NA" if none matches or
        /// node access throws. Only direct children are searched, not deeper descendants.
        /// </summary>
        private string GetXmlNodeValue(XmlNode nodelist, string key)
        {
            string retVal = "NA";
            try
            {

                XmlNodeList childNodeList = nodelist.ChildNodes;

                for (int i = 0; i < childNodeList.Count; i++)
                {
                    if (childNodeList[i].Name == key)
                    {
                        retVal = childNodeList[i].InnerText;
                    }
                }
            }
            catch(Exception e)
            {

            }

            return retVal;
        }

        /// <summary>
        /// Collects the InnerText of each child of the matching element, so
        /// &lt;comment&gt;&lt;l&gt;a&lt;/l&gt;&lt;l&gt;b&lt;/l&gt;&lt;/comment&gt; gives {"a","b"}.
        /// Plain text inside the element counts as one child and gives a single entry. If no
        /// matching element has children, the result is {"NA"}. With several matching elements, the
        /// last one that has children wins.
        /// </summary>
        private string[] GetXmlNodeValueList(XmlNode nodelist, string key)
        {
            List<string> retVal = new List<string>();
            retVal.Add("NA");
            try
            {

                XmlNodeList childNodeList = nodelist.ChildNodes;

                for (int i = 0; i < childNodeList.Count; i++)
                {
                    if (childNodeList[i].Name == key)
                    {
                        XmlNodeList childChildNodeList = childNodeList[i].ChildNodes;



                        if (childChildNodeList.Count > 0)
                        {

                            retVal.Clear();

                            for (int j = 0; j < childChildNodeList.Count; j++)
                            {
                                retVal.Add(childChildNodeList[j].InnerText);

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Maps each item's ota_id to its type. Dictionary.Add throws on a repeated ota_id; the
        /// catch turns that into false, and the dictionary keeps the entries added so far.
        /// </summary>
        private bool GetOtaIdTable()
        {
            string xml_url = UPDATE_SERVER_URL+ "/" + OTA_ID_TABLE_XML;
            string tmp_ota_id;
            string tmp_type;
            try
            {
                gOtaIdTableDictionary.Clear();

                // Xml data get
                XmlDocument xml_new = new XmlDocument();
                xml_new.Load(xml_url);
                XmlNodeList childNodeList = xml_new.DocumentElement.SelectNodes("/ota_id_table/ota_id_item");
                for (int i = 0; i < childNodeList.Count; i++)
                {
                    tmp_ota_id = GetXmlNodeValue(childNodeList[i], "ota_id");
                    tmp_type = GetXmlNodeValue(childNodeList[i], "type");
                    gOtaIdTableDictionary.Add(tmp_ota_id, tmp_type);
                }

      

                return true;
            }
            catch (Exception e)
            {

            }
            return false;
        }

        /// <summary>
        /// Builds candidates in a local list, so gUpdateInfoList is replaced only when the whole
        /// download and parse succeed. Any exception returns false and keeps the previous list.
        /// </summary>
        private bool GetUpdateInfo(string cur_hawkeye_ver )
        {
            int i;
            string xml_url = UPDATE_SERVER_URL + "/" + UPDATE_INFO_XML;
            string type ="";
            string sub_type="";
            string version = "NA";
            string file_name="";
            string option = "";
            UPDATE_INFO_T _update_info;
            List<UPDATE_INFO_T> _updateInfoList = new List<UPDATE_INFO_T>();
           
           
            try
            {
                // Xml data get
                XmlDocument xml_new = new XmlDocument();
                // Load fetches the XML synchronously from the server URL joined with the file
                // name. Any network or parse error lands in the catch.
                xml_new.Load(xml_url);
                // The absolute path reads only update_item elements directly under a root named
                // update_info. Any other root yields an empty list and a true result, which the
                // fetch thread reports as NO_UPDATE.
                XmlNodeList childNodeList = xml_new.DocumentElement.SelectNodes("/update_info/update_item");

                _updateInfoList.Clear();

                for (i = 0; i < childNodeList.Count; i++)
                {
                    type = GetXmlNodeValue(childNodeList[i], "type");
                    sub_type = GetXmlNodeValue(childNodeList[i], "sub_type");
                    version = GetXmlNodeValue(childNodeList[i], "version");
                    file_name = GetXmlNodeValue(childNodeList[i], "file_name");
                    option = GetXmlNodeValue(childNodeList[i], "option");


                    // _update_info is a struct, so each Add below stores a separate copy, and
                    // reusing the variable does not alter earlier entries.
                    _update_info.type = type;
                    _update_info.sub_type = sub_type;
                    _update_info.version = version;
                    _update_info.file = file_name;
                    // Missing fields come back as "NA", so an item without file_name gets a
                    // download URL ending in "/NA".
                    _update_info.downloadUrl = UPDATE_SERVER_URL + "/" + file_name;
                    _update_info.option = option;
                    _update_info.comment = GetXmlNodeValueList(childNodeList[i], "comment");

                    // Only items of this one type are kept, and only if the server version is
                    // strictly newer than the installed one. Installed 1.2.3 against server 1.2.10
                    // passes; an equal or unparsable version does not.
                    if (type.CompareTo("LG_SUPPORT_CENTER") == 0)
                    {

                        // 현재 Hawkeye 버젼과 구분
                        if ( UpdaterUtil.Instance.CompareHawkeyeVersion( cur_hawkeye_ver , version))
                        {
                            _updateInfoList.Add(_update_info);
                        }
                    }
                }

                gUpdateInfoList.Clear();
                // Clearing before reassigning empties the list object that GetUpdateInfoList
                // handed out earlier.
                gUpdateInfoList = MakeUpdateListAscendingSort(_updateInfoList.ToArray());

                return true;
            }
            catch (Exception e)
            {

            }
            return false;
        }

        //hawkeyeUpdateInfo를 버젼 오름차순으로 정렬한 List를 만들어 리턴
        private List<UPDATE_INFO_T> MakeUpdateListAscendingSort(UPDATE_INFO_T[] hawkeyeUpdateInfo)
        {
            List<UPDATE_INFO_T> sortedList = new List<UPDATE_INFO_T>();

            // Insertion sort: each item goes before the first existing entry whose version is not
            // lower than its own, or at the end if there is none. With 1.3, 1.1, 1.2 the list
            // becomes [1.3], then 1.1 goes before 1.3, then 1.2 passes 1.1 and goes before 1.3,
            // giving [1.1, 1.2, 1.3]. An equal version is placed before its twin.
            for (int i = 0; i < hawkeyeUpdateInfo.Length; i++)
            {
                if (sortedList.Count == 0)
                {
                    sortedList.Add(hawkeyeUpdateInfo[i]);
                }
                else
                {
                    int j = 0;
                    for (; j < sortedList.Count; j++)
                    {
                        // Entries of type "EPK" are never chosen as insertion points, so new items
                        // move past them.
                        if (sortedList[j].type != "EPK" && UpdaterUtil.Instance.CompareHawkeyeVersion(sortedList[j].version, hawkeyeUpdateInfo[i].version) == false)
                        {
                            sortedList.Insert(j, hawkeyeUpdateInfo[i]);
                            break;
                        }
                    }

                    // After an Insert the count has grown by one and j is below it, so the item is
                    // not added twice. j equals Count only when no position was found.
                    if (j == sortedList.Count)
                    {
                        sortedList.Add(hawkeyeUpdateInfo[i]);
                    }
                }
            }
            return sortedList;
        }

        /// <summary>
        /// Returns the live list. GetDbExceptionInfo clears and replaces it only after a full
        /// successful download.
        /// </summary>
        public List<DB_EXCEPTION_INFO_T> GetDbExceptionInfoList()
        {
            return gDbExceptionInfoList;
        }
        /// <summary>
        /// Same download, parse and replace pattern as GetUpdateInfo, reading /db_info/db_item
        /// entries without filtering. enable is true only for TRUE, True or true, so a missing
        /// field ("NA") means false.
        /// </summary>
        private bool GetDbExceptionInfo()
        {
            int i;
            string xml_url = UPDATE_SERVER_URL + "/" + DB_EXCEPTION_INFO_XML;

            DB_EXCEPTION_INFO_T _db_exception_info;
            List<DB_EXCEPTION_INFO_T> _dbExceptionInfoList = new List<DB_EXCEPTION_INFO_T>();

            try
            {
                // Xml data get
                XmlDocument xml_new = new XmlDocument();
                xml_new.Load(xml_url);
                XmlNodeList childNodeList = xml_new.DocumentElement.SelectNodes("/db_info/db_item");

                _dbExceptionInfoList.Clear();

                for (i = 0; i < childNodeList.Count; i++)
                {
                    _db_exception_info.apply_version = GetXmlNodeValue(childNodeList[i], "apply_version");
                    _db_exception_info.first_apply_version = GetXmlNodeValue(childNodeList[i], "first_apply_version");
                    _db_exception_info.exception_type = GetXmlNodeValue(childNodeList[i], "exception_type");
                    _db_exception_info.file = GetXmlNodeValue(childNodeList[i], "file");
                    _db_exception_info.table = GetXmlNodeValue(childNodeList[i], "table");
                    _db_exception_info.field = GetXmlNodeValue(childNodeList[i], "field");
                    String _db_exception_info_enable = GetXmlNodeValue(childNodeList[i], "enable");
                    if (_db_exception_info_enable == "TRUE" || _db_exception_info_enable == "True" || _db_exception_info_enable == "true")
                    {
                        _db_exception_info.enable = true;
                    }
                    else
                    {
                        _db_exception_info.enable = false;
                    }
                    _db_exception_info.comment = GetXmlNodeValueList(childNodeList[i], "comment");

                    _dbExceptionInfoList.Add(_db_exception_info);
                }

                gDbExceptionInfoList.Clear();
                gDbExceptionInfoList = MakeDbExceptionInfoListAscendingSort(_dbExceptionInfoList.ToArray());

                return true;
            }
            catch (Exception e)
            {

            }

            return false;
        }

        /// <summary>
        /// Same insertion sort as MakeUpdateListAscendingSort, keyed on apply_version with no type
        /// exception. Any comparison involving an unparsable version is false, so the new item
        /// lands before that entry.
        /// </summary>
        private List<DB_EXCEPTION_INFO_T> MakeDbExceptionInfoListAscendingSort(DB_EXCEPTION_INFO_T[] dbExceptionInfo)
        {
            List<DB_EXCEPTION_INFO_T> sortedList = new List<DB_EXCEPTION_INFO_T>();
            sortedList.Clear();

            for (int i = 0; i < dbExceptionInfo.Length; i++)
            {
                    if (sortedList.Count == 0)
                    {
                    sortedList.Add(dbExceptionInfo[i]);
                    }
                    else
                    {
                        int j= 0;
                        for (; j < sortedList.Count; j++)
                        {
                            if (!UpdaterUtil.Instance.CompareHawkeyeVersion(sortedList[j].apply_version, dbExceptionInfo[i].apply_version))
                            {
                            sortedList.Insert(j, dbExceptionInfo[i]);
                                break;
                            }
                        }

                        if (j == sortedList.Count)
                        {
                        sortedList.Add(dbExceptionInfo[i]);
                        }
                    }
            }
            
            return sortedList;
        }
    }

    /// <summary>
    /// Value type filled by GetUpdateInfo. Fields hold "NA" when the XML lacks the element, and
    /// downloadUrl is the server URL joined with file.
    /// </summary>
    public struct UPDATE_INFO_T
    {
        public string file;
        public string type;
        public string sub_type;
        public string version;
        public string downloadUrl;
        public string option;
        public string[] comment;
    };

    /// <summary>
    /// Value type filled by GetDbExceptionInfo. Text fields hold "NA" when the XML lacks them.
    /// </summary>
    public struct DB_EXCEPTION_INFO_T
    {
        public string apply_version;
        public string first_apply_version;
        public string exception_type;        
        public string file;            // if exception type= FILE then "file_name"    
        public string table;            // if exception type= DB then "table_name"
        public string field;            // if exception type= DB then "field_name"
        public bool enable;                // "true" or "TRUE" or "True" =》true;
        public string[] comment;
    };
}
