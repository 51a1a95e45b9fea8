/*
 * Gathers hardware and OS details through WMI queries into static fields read by static
 * properties, and writes a snapshot under a caller-given HKEY_USERS subkey. All collection happens
 * in the constructor, so each construction overwrites the shared values. Until one has run, the
 * properties return empty strings or null arrays. Disk details cover only the physical drive
 * behind C:, and checks on the model prefix adjust disk labels, the NT flag and the tablet flag.
 * getUsageTime fills the array the constructor allocated, so it depends on a prior construction.
 */
using System;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32; 
using SELSALIO.Utility;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace SELSALIO.Utility
{
	class pcHWInfo
	{
		private static string sysModelName = "";
		private static string firstModelName = "";
		private static string sysManufacturer = "";
		private static string sysPCName = "";
		private static string UserName = "";
		private static string OSVersion = "";
		private static string CPUName = "";
		private static string physicalMemory = "";
		private static string OSArchitecture = "";
		private static string BIOSVersion = "";
		private static string SerialNumber = "";
		 /// <summary>
		 /// Defaults to "N/A" and is replaced only when WMI reports a service-pack string.
		 /// </summary>
		 private static string OSCsdversion = "N/A";
		private static string OSDetailVersion = "";
		/// <summary>
		/// The disk arrays get two slots each in the constructor, filled in the order matching
		/// disks are found.
		/// </summary>
		private static String[] diskType;
		private static ulong[] diskSize;
		private static String[] strDiskSize;
		private static String[] diskName;
		private static String[] videocardVersion;
		private string logUpToDate;
		 private static String[] usageTime;

		/// <summary>
		/// Stays -1 until the constructor sets it to 0 or 1 from the ACPI readout and the model
		/// name.
		/// </summary>
		private static int IsNTModel = -1;
		private static bool IsTabletPC = false;

		//Property
		public static string SystemModelName
		{
			get { return sysModelName; }
		}
		public static int GetIsNTModel
		{
			get { return IsNTModel; }
		}
		public static bool GetIsTabletPC
		{
			get { return IsTabletPC; }
		}
		public static string FrontModelName
		{
			get { return firstModelName; }
		}
		public static string Manufacturer
		{
			get { return sysManufacturer; }
		}
		public static string PCName
		{
			get { return sysPCName; }
		}
		public static string CPUInfo
		{
			get { return CPUName; }
		}
		public static string OSVer
		{
			get { return OSVersion; }
		}
		public static string MemorySize
		{
			get { return physicalMemory; }
		}
		public static string SystemKind
		{
			get { return OSArchitecture; }
		}
		public static string BIOSVer
		{
			get { return BIOSVersion; }
		}
		public static string SN
		{
			get { return SerialNumber; }
		}
		public static string OSDetailVer
		{
			get { return OSDetailVersion; }
		}
		public static string PCUserName
		{
			get { return UserName; }
		}
		public static String[] DiskType
		{
			get { return diskType; }
		}
		public static String[] DiskName
		{
			get { return diskName; }
		}
		public static String[] DiskUsageTime
		{
		get { return usageTime; }
		}
		public static String[] videoVersion
		{
			get { return videocardVersion; }
		}
		public static String[] DiskSize
		{
			get { return strDiskSize; }
		}
		 /// <summary>
		 /// Runs the whole collection. An exception is logged and skips every remaining step, so
		 /// later fields keep their earlier or default values. The registry key is closed in
		 /// finally either way.
		 /// </summary>
		 public pcHWInfo(string registryKey)
		{
			RegistryKey pcInfoKey = null;	//registry open object
			try
			{
				WMIConn.ACPIHelper acpiDescriptor = new WMIConn.ACPIHelper();
				diskName = new String[2];
				videocardVersion = new String[2];
				diskType = new String[2];
				strDiskSize = new String[2];
				usageTime = new String[2];
				diskSize = new ulong[2];

				ManagementScope oMs = new ManagementScope("\\\\.\\ROOT\\cimv2");
				ObjectQuery oQuery = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
				ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
				ManagementObjectCollection oReturnCollection = oSearcher.Get();

				// Get modelName
				foreach (ManagementObject oReturn in oReturnCollection)
				{
					sysModelName = oReturn.Properties["Model"].Value.ToString();
					string[] split = sysModelName.Split('-');
					// Keeps the part before the first '-', e.g. "AB12-CD" gives "AB12". This
					// prefix drives the "10T" and 'T' checks below.
					firstModelName = split[0];
					sysPCName = oReturn.Properties["Name"].Value.ToString();
					sysManufacturer = oReturn.Properties["Manufacturer"].Value.ToString();
					UserName = Environment.UserName;
				}
				/*
				 * get physical memory
				 */
				double capacityInBytes = 0;
				oMs = new ManagementScope("\\\\.\\ROOT\\cimv2");
				oQuery = new ObjectQuery("SELECT * FROM Win32_PhysicalMemory");
				oSearcher = new ManagementObjectSearcher(oMs, oQuery);
				oReturnCollection = oSearcher.Get();

				foreach (ManagementObject oReturn in oReturnCollection)
				{
					capacityInBytes += Convert.ToUInt64(oReturn.Properties["Capacity"].Value);
				}

				// Converts bytes to binary gigabytes and rounds to a whole number before
				// formatting, so 8589934592 bytes becomes "8.00GB". The two decimals are therefore
				// always zero.
				capacityInBytes = capacityInBytes / 1024 / 1024 / 1024;
				capacityInBytes = Math.Round(capacityInBytes, 0);
				physicalMemory = String.Format("{0:F2}GB", capacityInBytes);


				/*
				 * get cpu information
				 */
				oQuery = new ObjectQuery("SELECT * FROM Win32_Processor");
				oSearcher = new ManagementObjectSearcher(oMs, oQuery);
				oReturnCollection = oSearcher.Get();
				foreach (ManagementObject oReturn in oReturnCollection)
				{
					// With several processor rows, the last one overwrites earlier ones.
					CPUName = oReturn.Properties["Name"].Value.ToString();
				}

				/*
				 * Get BIOS
				 */
				oQuery = new ObjectQuery("SELECT * FROM Win32_BIOS");
				oSearcher = new ManagementObjectSearcher(oMs, oQuery);
				oReturnCollection = oSearcher.Get();
				foreach (ManagementObject oReturn in oReturnCollection)
				{
					BIOSVersion = oReturn.Properties["SMBIOSBIOSVersion"].Value.ToString();
					BIOSVersion = BIOSVersion.Trim();
					// Keeps only the first space-separated token after trimming, e.g. "X1 2.0"
					// gives "X1".
					string[] barr = BIOSVersion.Split(' ');
					BIOSVersion = barr[0];
					SerialNumber = oReturn.Properties["SerialNumber"].Value.ToString();
				}
				oQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
				oSearcher = new ManagementObjectSearcher(oMs, oQuery);
				oReturnCollection = oSearcher.Get();
				foreach (ManagementObject oReturn in oReturnCollection)
				{
					OSVersion = oReturn.Properties["caption"].Value.ToString();
					 if (oReturn.Properties["csdversion"].Value != null) { OSCsdversion = oReturn.Properties["csdversion"].Value.ToString(); }
					OSArchitecture = oReturn.Properties["osarchitecture"].Value.ToString();
					// Left empty when WMI returns no version, which networkClientM then treats as
					// a non-10 OS.
					if (oReturn.Properties["version"].Value != null) { OSDetailVersion = oReturn.Properties["version"].Value.ToString(); }
				}

				//Disk Information
				
				oQuery = new ObjectQuery("SELECT * FROM Win32_DiskDrive");
				oSearcher = new ManagementObjectSearcher(oMs, oQuery);
				oReturnCollection = oSearcher.Get();
				// Holds the DeviceID of the physical drive backing C:, or an empty string when the
				// lookup finds none. Only that drive is recorded below.
				string windowsOnlyDisk = logicalDriveToPhysicalDrive("C:");
				int diskCount = 0;
				foreach (ManagementObject oReturn in oReturnCollection)
				{
					String mediaTypeName = null;
					if (oReturn.Properties["MediaType"].Value != null)
					{
						mediaTypeName = oReturn.Properties["MediaType"].Value.ToString();

						// The media type is lowered before comparing, so case does not matter.
						// Removable and other media types are skipped.
						if (String.Compare(mediaTypeName.ToLower(), "fixed hard disk media") == 0)
						{
							string tempDeviceID = oReturn.Properties["DeviceID"].Value.ToString();
							if (tempDeviceID == windowsOnlyDisk)
							{
								if (DetectSSD.HasNoSeekPenalty(tempDeviceID))
								{
									diskType[diskCount] = "SSD";
								}
								else
								{
									diskType[diskCount] = "HDD";
								}
								// Size uses decimal gigabytes with integer division, so
								// 256060514304 bytes gives 256 and "256GB".
								diskSize[diskCount] = Convert.ToUInt64(oReturn.Properties["size"].Value) / 1000 / 1000 / 1000;
								strDiskSize[diskCount] = diskSize[diskCount].ToString() + "GB";
								diskName[diskCount] = oReturn.Properties["Model"].Value.ToString();
								diskCount++;
							}
						}
					}
				}
				// Models whose prefix starts with "10T" relabel disk 0 as eMMC and snap its size
				// to a nominal capacity, e.g. 62 becomes "64GB". Sizes outside every range,
				// including 0 when no disk matched, keep the computed text.
				if (firstModelName.ToUpper().StartsWith("10T"))
				{
					diskType[0] = "eMMC";	//eMMC로 센터 전산팀과 결정

					if (diskSize[0] >= 60 && diskSize[0] < 70)
					{
						strDiskSize[0] = "64GB";
					}
					else if (diskSize[0] >= 30 && diskSize[0] < 40)
					{
						strDiskSize[0] = "32GB";
					}
					else if (diskSize[0] >= 120 && diskSize[0] < 130)
					{
						strDiskSize[0] = "128GB";
					}
					else if (diskSize[0] >= 250 && diskSize[0] < 265)
					{
						strDiskSize[0] = "256GB";
					}
					else if (diskSize[0] >= 500 && diskSize[0] < 520)
					{
						strDiskSize[0] = "512GB";
					}

				}

				// CreateSubKey opens the key if it already exists, so values from earlier runs are
				// overwritten. The path is relative to HKEY_USERS.
				pcInfoKey = Microsoft.Win32.Registry.Users.CreateSubKey(registryKey);
				pcInfoKey.SetValue("Model", sysModelName, RegistryValueKind.String);
				pcInfoKey.SetValue("Manufacturer", sysManufacturer, RegistryValueKind.String);
				pcInfoKey.SetValue("PCName", sysPCName, RegistryValueKind.String);
				pcInfoKey.SetValue("UserName", UserName, RegistryValueKind.String);
				pcInfoKey.SetValue("OS", OSVersion, RegistryValueKind.String);
				pcInfoKey.SetValue("CPU", CPUName, RegistryValueKind.String);
				pcInfoKey.SetValue("physicalMemory", physicalMemory, RegistryValueKind.String);
				pcInfoKey.SetValue("OSArchitecture", OSArchitecture, RegistryValueKind.String);
				pcInfoKey.SetValue("OSDetailVersion", OSDetailVersion, RegistryValueKind.String);
				pcInfoKey.SetValue("BIOS", BIOSVersion, RegistryValueKind.String);
				pcInfoKey.SetValue("S/N", SerialNumber, RegistryValueKind.String);
                pcInfoKey.SetValue("ServicePack", OSCsdversion, RegistryValueKind.String);

                // Writes Disk0 even when no disk matched, then as empty text, since SetValue throws
                // on a null value.
                pcInfoKey.SetValue("Disk0 Type", diskType[0] ?? String.Empty, RegistryValueKind.String);
				pcInfoKey.SetValue("Disk0 Name", diskName[0] ?? String.Empty, RegistryValueKind.String);
				pcInfoKey.SetValue("Disk0 Size", strDiskSize[0] ?? String.Empty, RegistryValueKind.String);

				DateTime now = DateTime.Now;
				// Stamped on the first run only: IsLogNeedToUpload compares dump files with the last
				// log upload, which WriteLogCollectDate records.
				if (pcInfoKey.GetValue("LogUploadDate") == null)
					pcInfoKey.SetValue("LogUploadDate", now.ToString(), RegistryValueKind.String);

				// Disk1 values are written only when a second matching drive was found.
				if (diskName[1] != null)
				{
					pcInfoKey.SetValue("Disk1 Type", diskType[1], RegistryValueKind.String);
					pcInfoKey.SetValue("Disk1 Name", diskName[1], RegistryValueKind.String);
					pcInfoKey.SetValue("Disk1 Size", strDiskSize[1], RegistryValueKind.String);
				}
				// A readout above 100 sets the flag to 0 and any other value sets it to 1. The 'T'
				// check below can still force it to 0.
				UInt32 ntmodelbit = acpiDescriptor.GetMethod(103);
				if (ntmodelbit > 100)
				{
					IsNTModel = 0;
				}
				else
				{
					IsNTModel = 1;
				}
				pcInfoKey.SetValue("NTModel", IsNTModel, RegistryValueKind.DWord);

				//ACPI Helper Failure readout compensation

				if (firstModelName.ToUpper().Contains('T'))
				{
					// A prefix containing 'T' in either case forces NTModel to 0 and marks the PC
					// as a tablet. It also recomputes physicalMemory with the same sum-and-round
					// steps as above.
					IsNTModel = 0;
					pcInfoKey.SetValue("NTModel", IsNTModel, RegistryValueKind.DWord);
					IsTabletPC = true;
					capacityInBytes = 0;
					oMs = new ManagementScope("\\\\.\\ROOT\\cimv2");
					oQuery = new ObjectQuery("SELECT * FROM Win32_PhysicalMemory");
					oSearcher = new ManagementObjectSearcher(oMs, oQuery);
					oReturnCollection = oSearcher.Get();

					foreach (ManagementObject oReturn in oReturnCollection)
					{
						capacityInBytes += Convert.ToUInt64(oReturn.Properties["Capacity"].Value);
					}

					capacityInBytes = capacityInBytes / 1024 / 1024 / 1024;
					capacityInBytes = Math.Round(capacityInBytes, 0);
					physicalMemory = String.Format("{0:F2}GB", capacityInBytes);
				}
			}
			catch (Exception e)
			{
				LogWrite.WriteToLog(false, "[pcHWInfo]" + e.ToString());
			}
			finally
			{
				if (pcInfoKey != null)
				{
					pcInfoKey.Close();
				}
			}
		}
		/// <summary>
		/// Walks C: to its partitions and each partition to its disk drives. Returns the DeviceID
		/// of the last drive found, or an empty string when there is none.
		/// </summary>
		private String logicalDriveToPhysicalDrive(String driveletter)
		{
			String returnDisknum = String.Empty;
			String Query = "ASSOCIATORS OF {Win32_LogicalDisk.DeviceID='" + driveletter + "'} WHERE AssocClass = Win32_LogicalDiskToPartition";

			ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(Query);
			ManagementObjectCollection oReturnCollection = oSearcher.Get();
			foreach (ManagementBaseObject oReturn in oReturnCollection)
			{
				Query = "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + oReturn["DeviceID"] + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition";
				oSearcher = new ManagementObjectSearcher(Query);
				ManagementObjectCollection oReturnCollect = oSearcher.Get();
				foreach (ManagementBaseObject oReturnOne in oReturnCollect)
				{
					returnDisknum = oReturnOne["DeviceID"].ToString();
				}
			}
			return returnDisknum;
		}

		/// <summary>
		/// Splits the path at its last backslash, opens the parent under HKEY_USERS read-only and
		/// looks for the final segment among its subkey names with an exact, case-sensitive
		/// comparison. If the parent is missing, OpenSubKey returns null and the next call throws;
		/// a path without a backslash makes Substring throw. Both cases are logged and return
		/// false.
		/// </summary>
		private bool CheckRegistryPath(String path)
		{
			try
			{
				RegistryKey rKey = Microsoft.Win32.Registry.Users.OpenSubKey(path.Substring(0, path.LastIndexOf("\\")),
																RegistryKeyPermissionCheck.ReadSubTree);
				String[] regArray = rKey.GetSubKeyNames();
				for (int i = 0; i < regArray.Length; i++)
				{
					if (path.Substring(path.LastIndexOf("\\") + 1) == regArray[i])
					{
						rKey.Close();
						return true;
					}
				}
				rKey.Close();
				return false;
			}
			catch (Exception e)
			{
				LogWrite.WriteToLog(false, "[pcHWInfo][CheckRegistryPath]" + e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Layout of one 12-byte SMART attribute entry copied from the raw vendor data; VendorData
		/// holds the worst value, the six raw bytes and the reserved byte.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct Attribute
		{
			public byte AttributeID;
			/// <summary>
			/// With Pack = 1 the fields total 1+2+1+8 = 12 bytes, the stride used in getUsageTime.
			/// </summary>
			public ushort Flags;
			public byte Value;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] VendorData;
		}

		/// <summary>
		/// Scans each disk's VendorSpecific SMART block for attribute 9 and stores its raw value as
		/// text such as "1234 hours" in the shared usageTime array. Any exception is swallowed and
		/// the array is returned as filled so far. That includes a null array when no constructor
		/// has run, or a third match.
		/// </summary>
		public static String[] getUsageTime()
		{
			try
			{
				Attribute SMART;
				ManagementScope scope = new ManagementScope(string.Format("\\\\{0}\\root\\WMI", "localhost"), null);
				scope.Connect();
				ObjectQuery query = new ObjectQuery("SELECT VendorSpecific FROM MSStorageDriver_ATAPISmartData");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
				int smartAttribID = 0x09; //9 is power-on hours
				int sizeOfAttrib = 12;
				int diskCnt = 0; //read at max 2 disks
				foreach (ManagementObject disk in searcher.Get())
				{
					byte[] datavalue = (byte[])disk["VendorSpecific"];
					// Entries start after a 2-byte header and repeat every 12 bytes, so IDs are
					// read at offsets 2, 14, 26 and so on.
					for (int index = 2; index < datavalue.Length; index = index + sizeOfAttrib)
					{
						if (datavalue[index] == smartAttribID)
						{
							IntPtr ptr = IntPtr.Zero;
							try
							{
								// The 12 bytes are copied to unmanaged memory so PtrToStructure
								// can lay them over Attribute. The buffer is freed in finally even
								// if marshalling throws.
								ptr = Marshal.AllocHGlobal(sizeOfAttrib);
								Marshal.Copy(datavalue, index, ptr, sizeOfAttrib);
								SMART = (Attribute)Marshal.PtrToStructure
															  (ptr, typeof(Attribute));
								// VendorData[0] holds the worst value, so offset 1 reads the first
								// four raw bytes as a little-endian Int32 on Windows. Raw bytes 01
								// 02 00 00 give 513 hours.
								Int32 time = BitConverter.ToInt32(SMART.VendorData, 1);
								usageTime[diskCnt] = time.ToString() + " hours";
								diskCnt++;

							}
							finally
							{
								if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
							}
						}
					}
				} //foreach
			}
			catch (Exception e)
			{
			}
			return usageTime;
		}

	}// end of pcHWInfo
}// end of namespace
