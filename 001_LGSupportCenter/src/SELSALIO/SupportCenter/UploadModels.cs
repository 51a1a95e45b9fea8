using System;

namespace SELSALIO.SupportCenter
{
    /// <summary>
    /// Log upload report of a customer-service (HDS_LGSC) archive, sent as JSON.
    /// </summary>
    public class UploadCS
    {
        public string UserNumber { get; set; }
        public DateTime insert_date { get; set; }
        public string CountryCode { get; set; }
        public string FolderName { get; set; }
    }

    /// <summary>
    /// Log upload state sent as JSON before and after the archive itself is posted.
    /// </summary>
    public class UploadTotal
    {
        public string LogName { get; set; }
        public string PcName { get; set; }
        public string LogID { get; set; }
        public string LogType { get; set; }
        public string Service { get; set; }
        public string Email { get; set; }
        public DateTime LogCreatedTime { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>
    /// The upload server's JSON answer to a posted archive.
    /// </summary>
    public class FileUploadResponse
    {
        public string FileGuid { get; set; }
    }
}
