using System;
using System.Management;

namespace WMIConn
{
    /// <summary>
    /// Calls a method of the firmware's ACPI WMI interface (root\WMI) by number and returns its
    /// UInt32 result. The interface is the machine's own firmware; where it is missing or the call
    /// fails the result is 0, which the caller reads as a notebook.
    /// </summary>
    public class ACPIHelper
    {
        // WMI class and method that the firmware exposes for its ACPI methods.
        private const string ACPI_WMI_CLASS = "SELSALIO_ACPI_Method";
        private const string ACPI_WMI_METHOD = "GetMethod";

        public UInt32 GetMethod(uint methodNumber)
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ManagementScope(@"\\.\root\WMI"), new ObjectQuery("SELECT * FROM " + ACPI_WMI_CLASS));
                foreach (ManagementObject acpi in searcher.Get())
                {
                    ManagementBaseObject inParams = acpi.GetMethodParameters(ACPI_WMI_METHOD);
                    inParams["Data"] = methodNumber;
                    ManagementBaseObject outParams = acpi.InvokeMethod(ACPI_WMI_METHOD, inParams, null);
                    return Convert.ToUInt32(outParams["Result"]);
                }
            }
            catch (Exception e)
            {
                SELSALIO.Utility.LogWrite.WriteToLog(false, "[ACPIHelper]" + e.ToString());
            }
            return 0;
        }
    }
}
