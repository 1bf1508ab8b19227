using System.Runtime.InteropServices;

namespace BelmeRia
{
	/// <summary>
	/// The application state that License works out from the native licence block.
	/// </summary>
	public enum APPLICATIONSTATUS
	{
		APPLICATION_LOCKED,
		APPLICATION_DEMO,
		APPLICATION_PERMANENT,
		APPLICATION_LIMITED
	}

	/// <summary>
	/// Result codes of the licence library's Extend call.
	/// </summary>
	public enum PCGIRETURNCODE
	{
		PCGI_STATUS_OK = 0,
		PCGI_ERROR_WRONG_STRUCTURE_SIZE = 1,
		PCGI_ERROR_APPLICATION_IS_LOCKED = 2,
		PCGI_ERROR_INVALID_ACTIVATION_CODE = 3,
		PCGI_ERROR_LICENSE_EXTENSION_ERROR = 4,
		PCGI_ERROR_TRANSFER_IMPOSSIBLE = 5,
		PCGI_ERROR_LIMITED_LICENSE_DISABLED = 6,
		PCGI_ERROR_LICENSE_EXTENSION_DISABLED = 7,
		PCGI_ERROR_INVALID_EXTENSION_PERIOD = 8
	}

	/// <summary>
	/// The native licence block that QueryLicense returns; read through a pointer, so the fields
	/// keep the library's order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct LICENSEINFO
	{
		public uint PCGI_Counters0;
		public uint PCGI_Counters1;
		public uint PCGI_Counters2;
		public uint PCGI_Counters3;
		public uint PCGI_Counters4;
		public uint PCGI_Counters5;
		public uint PCGI_Counters6;
		public uint PCGI_Counters7;
		public uint PCGI_Counters8;
		public uint PCGI_Counters9;
		public uint PCGI_Status;
		public uint PCGI_ApplicationStatus;
		public uint PCGI_DemoModeActive;
		public uint PCGI_DemoDaysLeft;
		public uint PCGI_DemoUsesLeft;
		public uint PCGI_LimitedLicenseActive;
		public uint PCGI_LimitedLicenseDaysLeft;
		public uint PCGI_Features0;
		public uint PCGI_Features1;
		public uint PCGI_Features2;
		public uint PCGI_Features3;
		public uint PCGI_Features4;
		public uint PCGI_Features5;
		public uint PCGI_Features6;
		public uint PCGI_Features7;
		public uint PCGI_Features8;
		public uint PCGI_Features9;
		public uint PCGI_Features10;
		public uint PCGI_Features11;
		public uint PCGI_Features12;
		public uint PCGI_Features13;
		public uint PCGI_Features14;
		public uint PCGI_Features15;
		public uint PCGI_SiteCode;
		public uint PCGI_NextSiteCode;
	}

	/// <summary>
	/// The licence values that License hands to the status dialog.
	/// </summary>
	public struct INFOBLOCK
	{
		public string FeatureCode;
		public bool bDailyCount;
		public uint DailyCount;
		public int MaxCPU;
		public APPLICATIONSTATUS AppStatus;
		public bool bPDFEnabled;
		public uint DemoDaysLeft;
		public uint DemoUsesLeft;
		public uint LimitedLicenseDaysLeft;
		public uint MaxCount;
		public uint Ref;
	}
}
