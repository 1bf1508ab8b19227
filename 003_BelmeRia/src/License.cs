/*
 * Wraps the native PCPCORE license library: it queries a LICENSEINFO block and derives from it the
 * application status, a daily use count, a PDF flag and a CPU limit, copying each into an
 * INFOBLOCK handed to the Status dialog. The constructor queries once and then fills the daily
 * count to its maximum; DecrementCount and SetDailyCount adjust it during the run. GetLicenseInfo
 * frees any earlier block before querying again, so a pointer taken from pLicenseInfo lasts only
 * until the next refresh or Dispose. Dispose writes the daily count and reference value back to
 * native counters 1 and 2 and frees the block. Serialize reads or writes two code strings under a
 * CurrentUser registry path and converts them through SetCount.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using LornetraMemory;

namespace BelmeRia
{
	/// <summary>
	/// Summary description for License.
	/// </summary>
	public class License
	{
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that Serialize reads and writes.
        /// </summary>
        protected string m_MainRegPath;
        /// <summary>
        /// Taken from the first 32 bytes QueryLicense writes into its buffer.
        /// </summary>
        protected string m_FeatureCode;
        /// <summary>
        /// Fills the given buffer with the feature key and returns a native LICENSEINFO block that
        /// must be released with FreeLicenseInfo.
        /// </summary>
        [DllImport("PCPCORE")]
        protected static extern unsafe void * QueryLicense ( byte *pFeatureKey);
        /// <summary>
        /// Writes iValue to the native counter at index; Dispose uses indices 1 and 2.
        /// </summary>
        [DllImport("PCPCORE")]
        protected static extern int UpdateCounter( int index, int iValue);
        [DllImport("PCPCORE")]
        protected static extern unsafe void FreeLicenseInfo ( void *pInfo );
        [DllImport("PCPCORE")]
        protected static extern unsafe void GetCount( int iCount, byte *pBuffer );
        /// <summary>
        /// Takes a zero-terminated code string and returns an integer; Serialize uses it for both
        /// the count and the reference value.
        /// </summary>
        [DllImport("PCPCORE")]
        protected static extern unsafe int SetCount( void *pBuffer);

        /// <summary>
        /// Null when no block is held; a failed query leaves every derived field at its previous
        /// value.
        /// </summary>
        protected unsafe LICENSEINFO *m_pLicenseInfo = null;
        protected int m_ExtendPeriod = 365;
        protected string m_CountCode = "";
        protected string m_RefCode = "";
        protected int m_Count = 0;
        /// <summary>
        /// Days-left value at the last refill; when it exceeds the current days left,
        /// GetLicenseInfo refills the daily count.
        /// </summary>
        protected uint m_Ref = 0;
        protected uint m_MaxCount = 0;
        /// <summary>
        /// Uses left today; DecrementCount keeps it at or above zero.
        /// </summary>
        protected uint m_DailyCount = 0;
        protected uint m_MaxDailyCount = 0;
        /// <summary>
        /// False only for a permanent license without the limited mode, or a limited one whose
        /// Features0 is 1.
        /// </summary>
        protected bool m_bDailyCount = true;
        protected bool m_bPDFEnabled = true;
        protected APPLICATIONSTATUS m_AppStatus = APPLICATIONSTATUS.APPLICATION_LOCKED;
        protected uint m_DemoDaysLeft = 0;
        protected uint m_DemoUsesLeft = 0;
        protected uint m_LimitedLicenseDaysLeft = 0;
        /// <summary>
        /// Set from the Features1 to Features3 mask in the permanent branch; in demo or locked mode
        /// it keeps its previous value, which starts at 1.
        /// </summary>
        protected int m_MaxCPU = 1;

        /// <summary>
        /// Mirror of the derived values given to the Status dialog; every method that changes the
        /// daily count also updates it here.
        /// </summary>
        protected INFOBLOCK m_InfoBlock;

        /// <summary>
        /// Whichever branch the query takes, the count is then set to the maximum, so each run
        /// starts with a full daily quota.
        /// </summary>
        public unsafe License()
        {
            GetLicenseInfo(false);
            m_DailyCount = m_MaxDailyCount;
            m_InfoBlock.DailyCount = m_DailyCount;
        }

        /// <summary>
        /// Counters are written before the block is freed; the casts turn values above int.MaxValue
        /// into negative numbers.
        /// </summary>
        public unsafe void Dispose()
        {
            if (m_pLicenseInfo != null)
            {
                UpdateCounter(1, (int)m_DailyCount);
                UpdateCounter(2, (int)m_Ref);
                FreeLicenseInfo(m_pLicenseInfo);
            }
        }
        public static string GetVersion()
        {
            string s = "1.0.00";
            return s;
        }

        /// <summary>
        /// The block behind this pointer is freed by the next GetLicenseInfo or by Dispose.
        /// </summary>
        public unsafe LICENSEINFO * pLicenseInfo
        {
            get {return m_pLicenseInfo;}
        }

        public string FeatureCode
        {
            get {return m_FeatureCode;}
        }

        public int ExtendPeriod
        {
            get{ return m_ExtendPeriod;} 
        }

        public bool UseDailyCount
        {
            get { return m_bDailyCount;}
        }

        public APPLICATIONSTATUS AppStatus
        {
            get { return m_AppStatus;}
        }

        public uint LimitedLicenseDaysLeft
        {
            get { return m_LimitedLicenseDaysLeft;}
        }

        public uint DemoUsesLeft
        {
            get { return m_DemoUsesLeft;}
        }

        public uint DemoDaysLeft
        {
            get { return m_DemoDaysLeft;}
        }

        public int MaxCPU
        {
            get { return m_MaxCPU; }
        }

        public bool PDFEnabled
        {
            get { return m_bPDFEnabled;}
        }

        /// <summary>
        /// Clamps at zero instead of wrapping the unsigned value: with 5 left, using 8 gives 0 and
        /// using 3 gives 2.
        /// </summary>
        public uint DecrementCount( uint uiUsed)
        {
            if (uiUsed > m_DailyCount)
                m_DailyCount = 0;
            else
                m_DailyCount = m_DailyCount - uiUsed;
            m_InfoBlock.DailyCount = m_DailyCount;
            return m_DailyCount;
        }

        /// <summary>
        /// Reads exactly iLength bytes as chars 0 to 255, zeros included.
        /// </summary>
        private unsafe string ConvertBuffer( byte *pBuffer, int iLength )
        {
            string s = "";
            for (int i=0; i<iLength; i++)
            {
                s += (char)pBuffer[i];
            }
            return s;
        }

        /// <summary>
        /// Narrows each char to its low byte and appends a zero; the caller frees the result with
        /// Memory.Free.
        /// </summary>
        private unsafe byte * ConvertString( string s )
        {
            int i;
            int iLength = s.Length;
            byte *p = (byte *)Memory.Alloc(Memory.ElemType.TYPEBYTE, iLength+1);
            for (i=0; i<iLength; i++)
                p[i] = (byte)s[i];
            p[iLength] = 0;
            return p;
        }

        public uint GetDailyCount()
        {
            return m_DailyCount;
        }

        /// <summary>
        /// Replaces the count without checking it against the daily maximum and returns the value
        /// it had before.
        /// </summary>
        public uint SetDailyCount( uint NewCount)
        {
            uint OldCount = m_DailyCount;
            m_DailyCount = NewCount;
            m_InfoBlock.DailyCount = m_DailyCount;
            return OldCount;
        }

        /// <summary>
        /// Re-queries after the write so the derived fields reflect the new counter value.
        /// </summary>
        public void UpdateCustomCounter( int index, int iValue)
        {
            UpdateCounter( index, iValue);
            GetLicenseInfo(false);
        }



        /// <summary>
        /// An OK result refreshes with bFlush true, which forces a refill of the daily count in
        /// demo or limited mode.
        /// </summary>
        public unsafe void LicenseStatus()
        {
            Status StatusDlg = new Status(m_pLicenseInfo, m_InfoBlock);
            DialogResult result = StatusDlg.ShowDialog();
            if (result == DialogResult.OK)
                GetLicenseInfo(true);
        }

        /// <summary>
        /// Frees the old block, queries a new one into a 36-byte key buffer and rebuilds status,
        /// counts and limits from its fields, then copies them into m_InfoBlock.
        /// </summary>
        public unsafe void GetLicenseInfo( bool bFlush)
        {
            // Freed before the pointer is replaced, so each refresh releases the block it
            // supersedes.
            if (m_pLicenseInfo != null) FreeLicenseInfo(m_pLicenseInfo);
            byte *p = (byte*)Memory.Alloc(Memory.ElemType.TYPEBYTE,36);

            m_pLicenseInfo = (LICENSEINFO *)QueryLicense(p);
            m_FeatureCode = ConvertBuffer(p, 32);
            m_InfoBlock.FeatureCode = m_FeatureCode;
            // Set even when the query returns null, before any branch can change it.
            m_InfoBlock.bDailyCount = true;
            Memory.Free(p);

            if (m_pLicenseInfo != null)
            {
                // Set default values
                m_AppStatus = APPLICATIONSTATUS.APPLICATION_LOCKED;
                m_bDailyCount = true;
                m_bPDFEnabled = true;
                if (m_pLicenseInfo->PCGI_DemoModeActive == 1)
                {
                    m_AppStatus = APPLICATIONSTATUS.APPLICATION_DEMO;
                    m_DemoDaysLeft = m_pLicenseInfo->PCGI_DemoDaysLeft;
                    m_DemoUsesLeft = m_pLicenseInfo->PCGI_DemoUsesLeft;
                    // 9999 exceeds any smaller days-left value, so a flush always takes the refill
                    // branch below.
                    if (bFlush == true)
                        m_Ref = 9999;
                    else
                        m_Ref = m_pLicenseInfo->PCGI_Counters2;
                    m_MaxCount = m_pLicenseInfo->PCGI_Counters0;
                    // With Ref 30 and 29 days left the count refills to Counters0 and Ref becomes
                    // 29; with Ref 29 and 29 days left only the maximum changes, to Counters1, and
                    // the remaining count stays.
                    if (m_Ref > m_pLicenseInfo->PCGI_DemoDaysLeft)
                    {
                        // We have to refresh DailyCount
                        m_MaxDailyCount = m_MaxCount;
                        m_DailyCount = m_MaxDailyCount;
                        m_InfoBlock.DailyCount = m_DailyCount;
                        m_Ref = m_pLicenseInfo->PCGI_DemoDaysLeft;
                    }
                    else
                        m_MaxDailyCount = m_pLicenseInfo->PCGI_Counters1;
                    Trace.WriteLine("Daily count " + m_DailyCount + "  Ref " + m_Ref);
                }
                else if (m_pLicenseInfo->PCGI_ApplicationStatus == 1)
                {
                    m_AppStatus = APPLICATIONSTATUS.APPLICATION_PERMANENT;
                    m_bDailyCount = !true;
                    m_MaxDailyCount = m_pLicenseInfo->PCGI_Counters1;
                    m_Ref = m_pLicenseInfo->PCGI_Counters2;
                    // PDF output is allowed only when Features4 is exactly 1.
                    m_bPDFEnabled = (m_pLicenseInfo->PCGI_Features4 == 1);
                    // Limited mode overrides the permanent status and reuses the refill rule with
                    // license days instead of demo days.
                    if (m_pLicenseInfo->PCGI_LimitedLicenseActive == 1)
                    {
                        m_AppStatus = APPLICATIONSTATUS.APPLICATION_LIMITED;
                        m_LimitedLicenseDaysLeft = m_pLicenseInfo->PCGI_LimitedLicenseDaysLeft;
                        if (bFlush == true)
                            m_Ref = 9999;
                        else
                            m_Ref = m_pLicenseInfo->PCGI_Counters2;
                        m_MaxCount = m_pLicenseInfo->PCGI_Counters0;
                        m_bDailyCount = (m_pLicenseInfo->PCGI_Features0 != 1);
                        // Unlike the demo branch, no else is needed: the maximum already holds
                        // Counters1 from above.
                        if (m_Ref > m_pLicenseInfo->PCGI_LimitedLicenseDaysLeft)
                        {
                            // We have to refresh DailyCount
                            m_MaxDailyCount = m_pLicenseInfo->PCGI_Counters0;
                            m_DailyCount = m_MaxDailyCount;
                            m_InfoBlock.DailyCount = m_DailyCount;
                            m_Ref = m_pLicenseInfo->PCGI_LimitedLicenseDaysLeft;
                        }
                    }
                    Trace.WriteLine("Daily count " + m_DailyCount + "  Ref " + m_Ref);
                    // Features1, Features2 and Features3 form bits 1, 2 and 4; Features1 and
                    // Features3 set give 5, which maps to 64 CPUs.
                    int m = (m_pLicenseInfo->PCGI_Features1 == 1 ? 1 : 0);
                    m += (m_pLicenseInfo->PCGI_Features2 == 1 ? 2 : 0);
                    m += (m_pLicenseInfo->PCGI_Features3 == 1 ? 4 : 0);
                    Trace.WriteLine("Max mask : " + m);
                    // All eight mask values from 0 to 7 are handled, so this branch always sets
                    // m_MaxCPU.
                    switch(m)
                    {
                        case 0:
                            m_MaxCPU = 1;
                            break;
                        case 1:
                            m_MaxCPU = 2;
                            break;
                        case 2:
                            m_MaxCPU = 4;
                            break;
                        case 3:
                            m_MaxCPU = 16;
                            break;
                        case 4:
                            m_MaxCPU = 32;
                            break;
                        case 5:
                            m_MaxCPU = 64;
                            break;
                        case 6:
                            m_MaxCPU = 128;
                            break;
                        case 7:
                            m_MaxCPU = 512;
                            break;
                    }
                }
                // Copied whichever branch ran, so the dialog sees values left from an earlier
                // refresh where this one did not set them.
                m_InfoBlock.MaxCPU = m_MaxCPU;
                m_InfoBlock.AppStatus = m_AppStatus;
                m_InfoBlock.bDailyCount = m_bDailyCount;
                m_InfoBlock.bPDFEnabled = m_bPDFEnabled;
                m_InfoBlock.DemoDaysLeft = m_DemoDaysLeft;
                m_InfoBlock.DemoUsesLeft = m_DemoUsesLeft;
                m_InfoBlock.LimitedLicenseDaysLeft = m_LimitedLicenseDaysLeft;
                m_InfoBlock.MaxCount = m_MaxCount;
                m_InfoBlock.Ref = m_Ref;
            } // end of if (pLicenseInfo != null)
        }

        /// <summary>
        /// Writes every raw field of the block to the trace output, but only when the status is not
        /// locked.
        /// </summary>
        public unsafe void ShowLicenseInfo()
        {
            if (m_AppStatus != APPLICATIONSTATUS.APPLICATION_LOCKED)
            {
                // Size of LICENSEINFO in bytes, useful to check it against the native layout.
                Trace.WriteLine(sizeof(LICENSEINFO));

                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters0);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters1);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters2);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters3);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters4);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters5);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters6);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters7);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters8);
                Trace.WriteLine(m_pLicenseInfo->PCGI_Counters9);

                Trace.WriteLine("PCGI status      " + m_pLicenseInfo->PCGI_Status);
                Trace.WriteLine("App status       " + m_pLicenseInfo->PCGI_ApplicationStatus);
                Trace.WriteLine("Demo mode active " + m_pLicenseInfo->PCGI_DemoModeActive);
                Trace.WriteLine("Demo days left   " + m_pLicenseInfo->PCGI_DemoDaysLeft);
                Trace.WriteLine("Demo uses left   " + m_pLicenseInfo->PCGI_DemoUsesLeft);
                Trace.WriteLine("Limited license  " + m_pLicenseInfo->PCGI_LimitedLicenseActive);
                Trace.WriteLine("Limited license days left " + m_pLicenseInfo->PCGI_LimitedLicenseDaysLeft);
                Trace.WriteLine("Features0        " + m_pLicenseInfo->PCGI_Features0);
                Trace.WriteLine("Features1        " + m_pLicenseInfo->PCGI_Features1);
                Trace.WriteLine("Features2        " + m_pLicenseInfo->PCGI_Features2);
                Trace.WriteLine("Features3        " + m_pLicenseInfo->PCGI_Features3);
                Trace.WriteLine("Features4        " + m_pLicenseInfo->PCGI_Features4);
                Trace.WriteLine("Features5        " + m_pLicenseInfo->PCGI_Features5);
                Trace.WriteLine("Features6        " + m_pLicenseInfo->PCGI_Features6);
                Trace.WriteLine("Features7        " + m_pLicenseInfo->PCGI_Features7);
                Trace.WriteLine("Features8        " + m_pLicenseInfo->PCGI_Features8);
                Trace.WriteLine("Features9        " + m_pLicenseInfo->PCGI_Features9);
                Trace.WriteLine("Features10       " + m_pLicenseInfo->PCGI_Features10);
                Trace.WriteLine("Features11       " + m_pLicenseInfo->PCGI_Features11);
                Trace.WriteLine("Features12       " + m_pLicenseInfo->PCGI_Features12);
                Trace.WriteLine("Features13       " + m_pLicenseInfo->PCGI_Features13);
                Trace.WriteLine("Features14       " + m_pLicenseInfo->PCGI_Features14);
                Trace.WriteLine("Features15       " + m_pLicenseInfo->PCGI_Features15);
                // Site codes are printed in uppercase hex, matching the extension dialog.
                Trace.WriteLine("Site code        " + m_pLicenseInfo->PCGI_SiteCode.ToString("X"));
                Trace.WriteLine("Next site code   " + m_pLicenseInfo->PCGI_NextSiteCode.ToString("X"));
                Trace.WriteLine(m_FeatureCode);
            }
        }
        /// <summary>
        /// True writes the two code strings to the registry; false reads them back and converts
        /// them into m_Count and m_Ref.
        /// </summary>
        private unsafe void Serialize(bool bWriteParams)
        {
            RegistryKey key;
            if (bWriteParams)
            {
                // CreateSubKey opens the key or creates it, so a first write needs no existing
                // key.
                key = Registry.CurrentUser.CreateSubKey(m_MainRegPath);
                Trace.WriteLine( key.Name);
                // Write errors are traced and swallowed; the in-memory codes are kept.
                try
                {
                    key.SetValue("code1", m_CountCode);
                    key.SetValue("code2", m_RefCode);
                }
                catch (System.UnauthorizedAccessException e1)
                {
                    Trace.WriteLine("Access denied." + e1.ToString());
                }
                catch (Exception e2)
                {
                    Trace.WriteLine("Unable to write value." + e2.ToString());
                }

            }
            else
            {
                // A missing key yields empty codes, which are still passed to SetCount below.
                key = Registry.CurrentUser.OpenSubKey(m_MainRegPath);
                if (key == null)
                {
                    m_CountCode = "";
                    m_RefCode = "";
                }
                else
                {
                    Trace.WriteLine( key.Name);
                    try
                    {
                        m_CountCode = (string)key.GetValue("code1");
                        m_RefCode = (string)key.GetValue("code2");
                        // Missing values are replaced by fixed default code strings.
                        if (m_CountCode == null)
                        {
                            m_CountCode = "0DCDA10D20B87FC4AB183CDC319778E8";
                        }
                        if (m_RefCode == null)
                        {
                            m_RefCode = "46155BA0AA7F88B8C9D06EC754729F33";
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine( e.ToString());
                        m_CountCode = "";
                        m_RefCode = "";
                    }
                }
                // Each code is converted to a zero-terminated buffer, passed to SetCount and freed
                // straight after.
                byte *p1 = ConvertString(m_CountCode);
                m_Count = SetCount(p1);
                Memory.Free(p1);

                byte *p2 = ConvertString(m_RefCode);
                // A negative result from SetCount wraps to a large unsigned value here.
                m_Ref = (uint)SetCount(p2);
                Memory.Free(p2);

                Trace.WriteLine("Count " + m_Count + "  Ref " + m_Ref);
            }

        }

    }
}
