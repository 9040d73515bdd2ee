/*
 * Resolves a USB printer setting to a Windows device path and opens that device as a shared port.
 * NamePort searches the registry under Enum\USBPRINT and Enum\USB, plus the interface list that
 * GetEnumNextGen builds through SetupAPI, and returns the first candidate that
 * xPort.IsPortAvailable reports as available. Open and Close resolve that name again from the
 * options. They keep a static, reference-counted table, so several instances naming the same
 * device share one DonneePort and only the last Close releases it. Open keeps the per-instance
 * lock held on success, and only Close, on the thread that holds it, releases it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using logger;

namespace Port
{
    /// <summary>
    /// The xPort base does the opening and closing by name. This class adds the name lookup and the
    /// sharing of one open device between instances.
    /// </summary>
    public class USBUtilits : OpenPort.xPort, IPort
    {
        /// <summary>
        /// One interface found by GetEnumNextGen. USBPRINT keeps the raw device path that NamePort
        /// compares with a NEXT: setting. ID starts as that path and is replaced by the container
        /// ID when the device reports one.
        /// </summary>
        public class USBPrinNextGen
        {
            public string ID = "";
            public string USBPRINT = "";
        }

        //インターフェイス固有のデータを示す構造体
        public struct SP_DEVICE_INTERFACE_DATA
        {
            /// <summary>
            /// Must hold the marshalled size of this struct before SetupDiEnumDeviceInterfaces is
            /// called; GetEnumNextGen sets it once and reuses the struct for every index.
            /// </summary>
            public UInt32 cbSize;
            public System.Guid InterfaceClassGuid;
            public UInt32 Flags;
            public IntPtr Reserved;
        }

        //インターフェイス固有のデータを示す構造体
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            /// <summary>
            /// Holds the size of the fixed native header, not of the 256-character buffer below;
            /// GetEnumNextGen picks the value from the pointer size.
            /// </summary>
            public UInt32 cbSize;
            /// <summary>
            /// DevicePath is marshalled as an inline string of at most 256 characters, so the
            /// detail call writes the path straight into the struct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string DevicePath;
        }
        //インターフェイス固有のデータを示す構造体
        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            /// <summary>
            /// Set to Marshal.SizeOf of this struct before it is handed to SetupAPI.
            /// </summary>
            public uint cbSize;
            public System.Guid ClassGuid;
            /// <summary>
            /// DevInst is the device node that GetEnumNextGen passes to CM_Get_Parent.
            /// </summary>
            public UInt32 DevInst;
            public IntPtr Reserved;
        }

        //SetupDiGetClassDevs() で使われる、Flags の定数
        private enum SetupDiGetClassDevsFlags : UInt32
        {
            /// <summary>
            /// 指定されたクラス GUID に対して、既定のデバイスのみ組み込む
            /// </summary>
            DIGCF_DEFAULT = 0x0001,
            /// <summary>
            /// 現在アタッチされてるデバイスのみを組み込む
            /// </summary>
            DIGCF_PRESENT = 0x0002,
            /// <summary>
            /// インストールされた全デバイスのリストが返って来ます
            /// </summary>
            DIGCF_ALLCLASSES = 0x0004,
            /// <summary>
            /// ハードウェアプロファイルで定義されている、
            /// 現在のハードウェア構成ですが、
            /// 指定した場合、他の言語リソースはクリアします
            /// </summary>
            DIGCF_PROFILE = 0x0008,
            /// <summary>
            /// デバイス インターフェイスをサポートするデバイスを返す
            /// </summary>
            DIGCF_DEVICEINTERFACE = 0x0010,
        }
        /// <summary>
        /// SetupDiGetDeviceRegistryProperty() で使われる、列挙値
        /// </summary>
        private enum SetupDiGetDeviceRegistryPropertyEnum : uint
        {
            /// <summary>
            /// コンパチブル ID
            /// </summary>
            SPDRP_COMPATIBLEIDS = (0x00000002), // CompatibleIDs (R)
            /// <summary>
            /// 構成フラグ
            /// </summary>
            SPDRP_CONFIGFLAGS = (0x0000000A), // ConfigFlags (R/W)
            /// <summary>
            /// デバイス自由名
            /// </summary>
            SPDRP_DEVICEDESC = (0x00000000), // DeviceDesc (R/W)
            /// <summary>
            /// ハードウェア ID
            /// </summary>
            SPDRP_HARDWAREID = (0x00000001), // HardwareID
            /// <summary>
            /// サービス
            /// </summary>
            SPDRP_SERVICE = (0x00000004), // Service (R/W)
            /// <summary>
            /// Unused
            /// </summary>
            SPDRP_UNUSED0 = (0x00000003), // Unused
            /// <summary>
            /// Unused
            /// </summary>
            SPDRP_UNUSED1 = (0x00000005), // Unused
            /// <summary>
            /// Unused
            /// </summary>
            SPDRP_UNUSED2 = (0x00000006), // Unused
            /// <summary>
            /// クラス名
            /// </summary>
            SPDRP_CLASS = (0x00000007), // Class (R--tied to ClassGUID)
            /// <summary>
            /// クラス GUID
            /// </summary>
            SPDRP_CLASSGUID = (0x00000008), // ClassGUID (R/W)
            /// <summary>
            /// ドライバのキー名
            /// </summary>
            SPDRP_DRIVER = (0x00000009), // Driver (R/W)
            /// <summary>
            /// NT のハードウェアデータベース内のコンポーネント情報へのパス
            /// </summary>
            SPDRP_ENUMERATOR_NAME = (0x00000016), // ( R )
            /// <summary>
            /// 製造元名
            /// </summary>
            SPDRP_MFG = (0x0000000B), // Mfg (R/W)
            /// <summary>
            /// フレンドリデバイス名
            /// </summary>
            SPDRP_FRIENDLYNAME = (0x0000000C), // FriendlyName (R/W)
            /// <summary>
            /// LocationInformation のテキスト
            /// </summary>
            SPDRP_LOCATION_INFORMATION = (0x0000000D), // LocationInformation (R/W)
            /// <summary>
            /// デバイスオブジェクトの物理的なデバイスの名前
            /// </summary>
            SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = (0x0000000E), // PhysicalDeviceObjectName (R)
            /// <summary>
            /// ハードウェア機能
            /// </summary>
            SPDRP_CAPABILITIES = (0x0000000F), // Capabilities (R)
            /// <summary>
            /// デバイスのユーザーインターフェイス（UI）番号
            /// </summary>
            SPDRP_UI_NUMBER = (0x00000010), // UiNumber (R)
            /// <summary>
            /// アッパー・フィルタ・ドライバ
            /// </summary>
            SPDRP_UPPERFILTERS = (0x00000011), // UpperFilters (R/W)
            /// <summary>
            /// ロワー・フィルタ・ドライバ
            /// </summary>
            SPDRP_LOWERFILTERS = (0x00000012), // LowerFilters (R/W)
            /// <summary>
            /// バスタイプ GUID
            /// </summary>
            SPDRP_BUSTYPEGUID = (0x00000013), // BusTypeGUID (R)
            /// <summary>
            /// PCI_EXPRESS 以前のインターフェイスのレガシーバスの種類を表す
            /// </summary>
            SPDRP_LEGACYBUSTYPE = (0x00000014), // LegacyBusType (R)
            /// <summary>
            /// レガシーバスの順位
            /// </summary>
            SPDRP_BUSNUMBER = (0x00000015), // BusNumber (R)
            /// <summary>
            /// レガシーバスへのアドレス
            /// </summary>
            SPDRP_ADDRESS = (0x0000001C), // Address (R)
            /// <summary>
            /// SDDD を表すバイナリデータ
            /// </summary>
            SPDRP_SECURITY = (0x00000017), // Security (R/W, binary form)
            /// <summary>
            /// SDDD の文字列表現
            /// </summary>
            SPDRP_SECURITY_SDS = (0x00000018), // Security (W, SDS form)
            /// <summary>
            /// デバイスのタイプ
            /// </summary>
            SPDRP_DEVTYPE = (0x00000019), // Device Type (R/W)
            /// <summary>
            /// 他でドライバの使用を妨げるかどうか、など、デバイスの現在のリソース設定に対し
            /// </summary>
            SPDRP_EXCLUSIVE = (0x0000001A), // Device is exclusive-access (R/W)
            SPDRP_CHARACTERISTICS = (0x0000001B), // Device Characteristics (R/W)
            /// <summary>
            /// デバイスのユーザーインターフェイス（UI）番号の書式文字列
            /// </summary>
            SPDRP_UI_NUMBER_DESC_FORMAT = (0x0000001D), // UiNumberDescFormat (R/W)
            /// <summary>
            /// デバイス定義の電源管理を表すバイナリデータ
            /// </summary>
            SPDRP_DEVICE_POWER_DATA = (0x0000001E), // Device Power Data (R)
            /// <summary>
            /// 削除ポリシーを表すバイナリデータ。現在の削除ポリシーを返します
            /// デバイスが SurpriseRemovalOK レジストリエントリ値を保持、
            /// また、Driver レジストリキーのドライバキー名を指定したボリューム
            /// に設定されている場合は、ドライバのドライバ オプションおよびスタート オプションを表します
            /// </summary>
            SPDRP_REMOVAL_POLICY = (0x0000001F), // Removal Policy (R)
            /// <summary>
            /// 驚くべき除去のための、システムで定義されたデフォルトポリシーを表すバイナリデータ
            /// </summary>
            SPDRP_REMOVAL_POLICY_HW_DEFAULT = (0x00000020), // Hardware Removal Policy (R)
            /// <summary>
            /// SurpriseRemovalOK レジストリエントリ値に基づき決定された削除ポリシーを表すバイナリデータ
            /// </summary>
            SPDRP_REMOVAL_POLICY_OVERRIDE = (0x00000021), // Removal Policy Override (RW)
            /// <summary>
            /// デバイスの、現在の装置状態
            /// </summary>
            SPDRP_INSTALL_STATE = (0x00000022), // Device Install State (R)
            /// <summary>
            /// ロケーション情報レジストリエントリのパスを含む、複数の SZ 文字列のリスト
            /// </summary>
            SPDRP_LOCATION_PATHS = (0x00000023), // Device Location Paths (R)
            /// <summary>
            /// コンテナ ID
            /// </summary>
            SPDRP_BASE_CONTAINERID = (0x00000024), // Base ContainerID (R)
        }

        /// <summary>
        /// The returned set must be released with SetupDiDestroyDeviceInfoList. On failure the call
        /// returns the value held in INVALID_HANDLE_VALUE.
        /// </summary>
        [DllImport("setupAPI.dll"
            , CharSet = CharSet.Auto)]
        //デバイスに関する情報を、IntPtr　ハンドルに返す
        private static extern IntPtr SetupDiGetClassDevs(
            ref  Guid ClassGuid,
            IntPtr Enumerator,
            IntPtr hwndParent,
            int Flags);


        /// <summary>
        /// GetEnumNextGen calls this in a finally block, so the set is freed even when enumeration
        /// throws.
        /// </summary>
        [DllImport("setupAPI.dll"
            , CharSet = CharSet.Auto)]

        //SetupDiGetClassDevs() で作られたインスタンスを削除
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);
        /// <summary>
        /// Returns false once memberIndex passes the last interface, which ends the loop in
        /// GetEnumNextGen. devInfo is passed as 0, so no single device restricts the search.
        /// </summary>
        [DllImport("setupAPI.dll"
            , CharSet = CharSet.Auto)]
        //デバイスインターフェイスを列挙

        private static extern bool SetupDiEnumDeviceInterfaces(
            IntPtr hDevInfo,
            int devInfo,
            ref Guid interfaceClassGuid,
            UInt32 memberIndex,
            ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

        /// <summary>
        /// USB の一種の HID のクラスプロパティの取得
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        static extern void HidD_GetHidGuid(ref Guid hidGuid);
        /// <summary>
        /// This overload fills both the device path and the SP_DEVINFO_DATA. It is the second of
        /// the two detail calls in GetEnumNextGen.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        //デバイスインターフェイスのパスの詳細を取得
        static extern bool SetupDiGetDeviceInterfaceDetail(
                IntPtr hDevInfo,
                ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
                ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData,
                UInt32 deviceInterfaceDetailDataSize,
                out uint requiredSize,
                ref SP_DEVINFO_DATA deviceInfoData);
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        //デバイスインターフェイスのパスの詳細を取得
        static extern bool SetupDiGetDeviceInterfaceDetail(
                IntPtr hDevInfo,
                ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
                ref SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData,
                UInt32 deviceInterfaceDetailDataSize,
                out uint requiredSize,
                IntPtr deviceInfoData);
        /// <summary>
        /// With a null detail buffer and a size of 0, this overload only reports the needed size
        /// through requiredSize; GetEnumNextGen calls it first.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetupDiGetDeviceInterfaceDetail(
                IntPtr hDevInfo,
                ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
                IntPtr deviceInterfaceDetailData,
                UInt32 deviceInterfaceDetailDataSize,
                out uint requiredSize,
                IntPtr deviceInfoData);

        [DllImport("setupapi.dll")]
        //インスタンスの親を取得
        static extern int CM_Get_Parent(out IntPtr pdnDevInst, UInt32 dnDevInst, int ulFlags);
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        //インスタンスのデバイスIDを取得。param1 親のインスタンスを入れる
        static extern int CM_Get_Device_ID(IntPtr dnDevInst, IntPtr Buffer, int BufferLen, int ulFlags);
        /// <summary>
        /// Copies one device property into PropertyBuffer, whose size is PropertyBufferSize bytes.
        /// It returns false when the property is absent or does not fit, and RequiredSize then
        /// reports the size needed.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool SetupDiGetDeviceRegistryProperty(
            IntPtr DeviceInfoSet,
            ref SP_DEVINFO_DATA DeviceInfoData,
            UInt32 Property,
            out UInt32 PropertyRegDataType,
            IntPtr PropertyBuffer,
            UInt32 PropertyBufferSize,
            out UInt32 RequiredSize
            );

        public bool IsFiltre
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Always false, since this port is opened by USB device path and not as a serial COM port.
        /// </summary>
        public bool IsCOM
        {
            get
            {
                return false;
            }
        }
        
        private TOptionUSB _OptionUSB;

        /// <summary>
        /// Setting the options also runs InitPort, which throws unless the value is a TOptionUSB
        /// tagged TypeDePort.USB.
        /// </summary>
        public TOptionUSB OptionUSB
        {
            get { return _OptionUSB; }
            set 
            { 
                _OptionUSB = value;
                InitPort(value);                       
            }
        }

        /// <summary>
        /// Per-instance lock that Open enters and keeps on success. Close exits it in its finally
        /// block, so the lock spans the time from Open to Close.
        /// </summary>
        readonly object _Mutex = new object();

        public USBUtilits()
        {
            if (PinChangedEventHandler != null) { PinChangedEventHandler(null, new PinChangedEventArgs(null)); }
            if (ErreurPortEventHandler != null) { ErreurPortEventHandler(null, new ErreurPortEventArgs(null)); }
            if (DataReceivedPortEventHandler != null) { DataReceivedPortEventHandler(null, new DataReceivedPortEventArgs(null)); }
        }

        /// <summary>
        /// Passing null fails InitPort's type test, so this constructor throws UEG_Exception.
        /// </summary>
        public USBUtilits(TOptionUSB OptionUSB)
            : this()
        {
            this.OptionUSB = OptionUSB;
        }

        /// <summary>
        /// Keeps only options that are both a TOptionUSB and tagged TypeDePort.USB. Anything else,
        /// null included, throws UEG_Exception with this class's name as the argument.
        /// </summary>
        public void InitPort(TOptionPort OptionPort)
        {
            if (OptionPort is TOptionUSB && OptionPort.TypeDePort == TypeDePort.USB)
            {
                _OptionUSB =  OptionPort as TOptionUSB;                
                return;          
            }
            throw new UEG_Exception(UErr._TOptionPort_EstPas_InitPortFormat, GetType().Name);
        }

        public event System.EventHandler<ErreurPortEventArgs> ErreurPortEventHandler;
        
        public event System.EventHandler<DataReceivedPortEventArgs> DataReceivedPortEventHandler;
       
        public event System.EventHandler<PinChangedEventArgs> PinChangedEventHandler;


        /// <summary>
        /// Resolves the name again and opens it through the base Open(string). A false result
        /// becomes a UEG_Exception, so callers never see a silent failure.
        /// </summary>
        private void _Open()
        {
            string Nom = NamePort(_OptionUSB.DiversUSB);            
            if (!Open(Nom))
            {
                throw new UEG_Exception(UErr._Erreur_Impossible_Port_Deja_Utilise);
            }
        }
            
        /// <summary>
        /// Static lock that guards _OpenPort for all instances. Open takes it while holding _Mutex,
        /// while Close takes it on its own.
        /// </summary>
        private static readonly object _MutexOpen = new object();

        /// <summary>
        /// One entry per device name. Donneeport is the open-state object that every instance using
        /// that name reuses, and Cpt counts the Open calls not yet matched by Close.
        /// </summary>
        private class GestionPort
        {
            public OpenPort.xPort.DonneePort Donneeport;
            public int Cpt = 0;
        }
        
        /// <summary>
        /// Static, so every USBUtilits in the process shares the table. Entries are only added,
        /// never removed; Close just lowers their count.
        /// </summary>
        private static Dictionary<string, GestionPort> _OpenPort = new Dictionary<string, GestionPort>();

        /// <summary>
        /// Example with instances A and B that share one DiversUSB: A.Open finds no entry, opens
        /// and adds Cpt 1; B.Open reuses A's DonneePort and sets Cpt to 2. A.Close gives 1 and
        /// leaves the device open, and B.Close gives 0 and closes it. A later Open then takes the
        /// Cpt &lt;= 0 branch and reopens.
        /// </summary>
        public virtual void Open()
        {
            // The name is read from the registry on every call and is not cached in the instance.
            string Nom = NamePort(_OptionUSB.DiversUSB);   
           
            // Entered outside the try block and released below only when an exception is thrown.
            // On success it stays held until Close.
            System.Threading.Monitor.Enter(_Mutex);
            try
            {
                lock (_MutexOpen)
                {
                    if (_OpenPort.ContainsKey(Nom))
                    {
                        // The device is still in use by another instance, so this instance adopts
                        // the shared DonneePort and opens only if that state reports it closed.
                        if (_OpenPort[Nom].Cpt > 0)
                        {
                            _DonneePort = _OpenPort[Nom].Donneeport;
                            // Here _Open is the shared state's flag, not this class's _Open
                            // method, which is called on the next line.
                            if (!_OpenPort[Nom].Donneeport._Open)
                            {
                                _Open();
                            }
                            _OpenPort[Nom].Cpt++;
                            return;
                        }
                        else
                        {
                            // The entry was left at zero or below by earlier Close calls: reuse
                            // its DonneePort, open again and restart the count at 1.
                            _DonneePort = _OpenPort[Nom].Donneeport;
                            _Open();
                            _OpenPort[Nom].Cpt = 1;
                            return;
                        }
                    }
                    else
                    {
                        // First opener of this name. The new entry stores the _DonneePort that
                        // this open produced, so later instances can share it.
                        _Open();

                        GestionPort gp = new GestionPort();
                        gp.Cpt = 1;
                        gp.Donneeport = _DonneePort;
                        _OpenPort.Add(Nom, gp);
                    }
                }
            }
            catch
            {
                System.Threading.Monitor.Exit(_Mutex);
                throw;
            }
        }

        /// <summary>
        /// Lowers the shared count and closes the device only when the count reaches zero and the
        /// shared state still reports it open.
        /// </summary>
        public override void Close()
        {                           
            string Nom = NamePort(_OptionUSB.DiversUSB);           
            try
            {
                lock (_MutexOpen)
                {
                    if (_OpenPort.ContainsKey(Nom))
                    {
                        // A count already at zero drops below it here; the next Open resets it to
                        // 1 through its Cpt <= 0 branch.
                        _OpenPort[Nom].Cpt--;
                        if ((_OpenPort[Nom].Cpt <= 0) && (_OpenPort[Nom].Donneeport._Open))
                        {
                            base.Close();
                            return;
                        }
                        else
                            return;
                    }
                    else
                    {
                        // A name with no table entry closes this instance directly, and only if
                        // IsOpen reports it open.
                        if (IsOpen)
                            base.Close();
                    }
                }
            }
            finally
            {
                // Exits _Mutex only when the calling thread holds it from a prior Open, so a Close
                // without an Open does not throw here.
                if (System.Threading.Monitor.IsEntered(_Mutex))
                    System.Threading.Monitor.Exit(_Mutex);
            }
        }

        /// <summary>
        /// Returns the first available device name for the given setting, or an empty string when
        /// none is found. The setting can be a USBPRINT DeviceDesc, a SymbolicName without its
        /// first four characters, or NEXT: followed by an interface path without its first four
        /// characters.
        /// </summary>
        public static string NamePort(string DriversUSB)
        {
            // Holds the USBPRINT instance names whose DeviceDesc matches. The USB pass below
            // compares them with each device's ParentIdPrefix.
            List<string> EnumUSB = new List<string>();
            RegistryKey USBPRINT = null;
            try
            {
                // If the key is missing, EnumUSB stays empty and only the SymbolicName and NEXT:
                // checks can still find a device.
                USBPRINT = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USBPRINT");
                if (USBPRINT != null)
                {
                    foreach (string s in USBPRINT.GetSubKeyNames())
                    {
                        RegistryKey key1 = null;
                        try
                        {
                            key1 = USBPRINT.OpenSubKey(s);
                            foreach (string s2 in key1.GetSubKeyNames())
                            {
                                RegistryKey key2 = null;
                                try
                                {
                                    key2 = key1.OpenSubKey(s2);
                                    string RAWstr = "";
                                    try
                                    {
                                        // A missing value gives the default "". A non-string value
                                        // makes the cast throw, and the empty catch leaves "" as
                                        // well; every registry read below follows the same
                                        // pattern.
                                        RAWstr = (string)key2.GetValue("DeviceDesc", "");
                                    }
                                    catch
                                    {
                                    }
                                    if (RAWstr == DriversUSB)
                                    {
                                        // An instance name found under two different parents is
                                        // kept once.
                                        if (EnumUSB.IndexOf(s2) < 0)
                                            EnumUSB.Add(s2);
                                    }

                                }
                                finally
                                {
                                    if (key2 != null)
                                        key2.Close();
                                }
                            }
                        }
                        finally
                        {
                            if(key1 != null)
                                key1.Close();
                        }
                    }
                }

            }
            finally
            {
                if (USBPRINT != null)
                    USBPRINT.Close();
            }

            // Candidate paths in the order they are found. The final loop returns the first one
            // that is available.
            List<string> NameDriversUSB = new List<string>();
            RegistryKey USB = null;

            try
            {
                USB = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB");
                if (USB != null)
                {
                    foreach (string s in USB.GetSubKeyNames())
                    {
                        RegistryKey key1 = null;
                        try
                        {
                            key1 = USB.OpenSubKey(s);
                            foreach (string s2 in key1.GetSubKeyNames())
                            {
                                RegistryKey key2 = null;
                                try
                                {    
                                    key2 = key1.OpenSubKey(s2);
                                    string RAWstr = "";
                                    try
                                    {
                                        RAWstr = (string)key2.GetValue("Service", "");
                                    }
                                    catch
                                    {
                                    }

                                    // Only devices served by the usbprint service are examined.
                                    // ToLower makes the test ignore case, so USBPRINT and usbprint
                                    // both pass.
                                    if (RAWstr.ToLower() == "usbprint")
                                    {
                                        RAWstr = "";
                                        try
                                        {
                                            // The code treats a USBPRINT instance name that starts
                                            // with this prefix as belonging to this USB device.
                                            RAWstr = (string)key2.GetValue("ParentIdPrefix", "");
                                        }
                                        catch
                                        {
                                        }
                                        if (RAWstr != "")
                                        {
                                            foreach (string v in EnumUSB)
                                            {
                                                // The prefix must match at position 0. For example,
                                                // prefix 7&1a&0 matches instance 7&1a&0&USB001.
                                                if (v.IndexOf(RAWstr) == 0)
                                                {
                                                    RegistryKey key3 = null;
                                                    try
                                                    {
                                                        key3 = key2.OpenSubKey("Device Parameters");
                                                        string RAWstr2 = "";
                                                        try
                                                        {
                                                            RAWstr2 = (string)key3.GetValue("SymbolicName", "");
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        // Example: a SymbolicName of \??\AB#CD#{E} loses its
                                                        // first four characters and is added as
                                                        // \\.\AB#CD#{E}.
                                                        if (RAWstr2 != "")
                                                            NameDriversUSB.Add(@"\\.\" + RAWstr2.Substring(4));
                                                        // Stops at the first matching USBPRINT instance,
                                                        // even when its SymbolicName turns out to be empty.
                                                        break;
                                                    }
                                                    finally
                                                    {
                                                        if (key3 != null)
                                                            key3.Close();
                                                    }
                                                }
                                            }

                                            RegistryKey key4 = null;
                                            try
                                            {
                                                // Read again whether or not a prefix matched, so a
                                                // setting that names the SymbolicName tail directly
                                                // also matches. The same path can therefore be added
                                                // twice, and the final loop just tries it again.
                                                key4 = key2.OpenSubKey("Device Parameters");
                                                string RAWstr2 = "";
                                                try
                                                {
                                                    RAWstr2 = (string)key4.GetValue("SymbolicName", "");
                                                }
                                                catch
                                                {
                                                }
                                                if ((RAWstr2 != "") && (RAWstr2.Substring(4) == DriversUSB))
                                                    NameDriversUSB.Add(@"\\.\" + RAWstr2.Substring(4));
                                            }
                                            finally
                                            {
                                                if (key4 != null)
                                                    key4.Close();
                                            }
                                            // EnumUSB is changed only after the loop over it has
                                            // finished, because changing a List during foreach
                                            // throws.
                                            EnumUSB.Add(s2);
                                            continue;
                                        }
                                        // With no ParentIdPrefix, only the SymbolicName up to its
                                        // first closing brace is compared.
                                        RegistryKey key5 = null;
                                        try
                                        {
                                            key5 = key2.OpenSubKey("Device Parameters");
                                            string RAWstr2 = "";
                                            try
                                            {
                                                RAWstr2 = (string)key5.GetValue("SymbolicName", "");
                                            }
                                            catch
                                            {
                                            }
                                            if (RAWstr2 != "")
                                            {
                                                // Example: \??\AB#{E}\x splits to \??\AB#{E and gets
                                                // its brace back as \??\AB#{E}, so AB#{E} is
                                                // compared with the setting. A value with no brace
                                                // keeps its full text plus an added brace.
                                                RAWstr2 = RAWstr2.Split(new char[] { '}' })[0] + "}";
                                                if (RAWstr2.Substring(4) == DriversUSB)
                                                    NameDriversUSB.Add(@"\\.\" + RAWstr2.Substring(4));
                                            }
                                            // The continue still runs the finally block, so key5
                                            // is closed.
                                            continue;
                                        }
                                        finally
                                        {
                                            if (key5 != null)
                                                key5.Close();
                                        }
                                    }
                                }
                                finally
                                {
                                    if (key2 != null)
                                        key2.Close();
                                }
                            }
                        }
                        finally
                        {
                            if (key1 != null)
                                key1.Close();
                        }

                    }
                }

            }
            finally
            {
               if (USB != null)
                    USB.Close();
            }
            foreach(USBPrinNextGen s in GetEnumNextGen())
                if("NEXT:" + s.USBPRINT.Substring(4) == DriversUSB)
                    NameDriversUSB.Add(@"\\.\" + s.USBPRINT.Substring(4));
            foreach (string s in NameDriversUSB)
            {
                string nom = s;
                // Cuts each candidate after its first closing brace, so \\.\AB#{E}\x becomes
                // \\.\AB#{E}. A candidate without a brace becomes empty, because IndexOf returns
                // -1 and the length is 0.
                nom = nom.Substring(0, nom.IndexOf('}') + 1);
                // Only a port reported as available is returned. Any other status moves on to the
                // next candidate, and "" is returned when no candidate is left.
                if (OpenPort.xPort.IsPortAvailable(nom) == Port.OpenPort.xPort.PortStatus.available)
                {
                    return nom;
                }
            }
            return "";
        }
        
        public virtual int ReceivedBytesThreshold()
        {
            return 0;
        }
           
        public virtual bool ControlWrite()
        {
            return false;
        }

        public void Timeout(int value)
        {
        }

        /// <summary>
        /// The value SetupDiGetClassDevs returns on failure; the handle is checked against it
        /// before any enumeration.
        /// </summary>
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Lists present devices that expose the interface class given by the GUID below, returning
        /// one entry per interface whose detail call succeeds. An empty list comes back when the
        /// class list cannot be opened.
        /// </summary>
        public static List<USBPrinNextGen> GetEnumNextGen()
        {
            List<USBPrinNextGen> EnumUSBPrinNextGen = new List<USBPrinNextGen>();
            IntPtr deviceInfoHandle;

            Guid guid;
            guid = new Guid(0x28D78FAD, 0x5A12, 0x11D1, 0xAE, 0x5B, 0x00, 0x00, 0xF8, 0x03, 0xA8, 0xC2);
            // DIGCF_PRESENT | DIGCF_DEVICEINTERFACE is 0x12. It keeps only attached devices and
            // reads the GUID as an interface class rather than a setup class.
            deviceInfoHandle = SetupDiGetClassDevs(ref guid,
                IntPtr.Zero,
                IntPtr.Zero,
                (int)(SetupDiGetClassDevsFlags.DIGCF_PRESENT | SetupDiGetClassDevsFlags.DIGCF_DEVICEINTERFACE));
            if (!deviceInfoHandle.Equals(INVALID_HANDLE_VALUE))
            {
                try
                {
                    // The index starts at 0 and rises once per pass, even when the detail call
                    // fails, so one failing interface does not stop the loop.
                    UInt32 memberIndex = 0;
                    SP_DEVICE_INTERFACE_DATA deviceInterfaceData;
                    deviceInterfaceData = new SP_DEVICE_INTERFACE_DATA();
                    deviceInterfaceData.cbSize = (UInt32)Marshal.SizeOf(deviceInterfaceData);
                    while (SetupDiEnumDeviceInterfaces(deviceInfoHandle, 0, ref guid,
                                    memberIndex, ref deviceInterfaceData))
                    {
                        SP_DEVICE_INTERFACE_DETAIL_DATA deviceInterfaceDetailData;
                        // A fresh detail struct for each interface, so no path from the previous
                        // device is left in it.
                        deviceInterfaceDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();
                        // この設定をしないと [マーシャルでエラー]、途中で書式エラーになる
                        if (IntPtr.Size == 8)
                        {
                            // 64bit
                            deviceInterfaceDetailData.cbSize = 8;
                        }
                        else
                        {
                            // 32bit
                            deviceInterfaceDetailData.cbSize = (uint)(4 + Marshal.SystemDefaultCharSize);
                        }
                        SP_DEVINFO_DATA devdata;
                        devdata = new SP_DEVINFO_DATA();
                        // Sized so the detail call can also return DevInst and the device data
                        // that the property reads below need.
                        devdata.cbSize = (uint)Marshal.SizeOf(devdata);
                        // 2048 matches the bytes allocated for the property buffer below and is
                        // passed as that buffer's size.
                        UInt32 nRequiredSize = 2048;
                        int nBytes = 2048;
                        uint nLength = 0;
                        // Writes the needed size into nLength, which the second call then passes
                        // as the buffer size.
                        SetupDiGetDeviceInterfaceDetail(deviceInfoHandle,
                            ref deviceInterfaceData, IntPtr.Zero, 0, out nLength, IntPtr.Zero);
                        //1回目の戻り値はfalse

                        //2回目
                        if (SetupDiGetDeviceInterfaceDetail(
                                deviceInfoHandle,
                                ref deviceInterfaceData,
                                ref deviceInterfaceDetailData,
                                nLength,
                                out nLength,
                                ref devdata) == true)
                        {
                            // Both fields start as DevicePath; ID may be replaced by the container
                            // ID further down.
                            USBPrinNextGen USBPrinNextGen = new USBPrinNextGen();
                            USBPrinNextGen.ID = deviceInterfaceDetailData.DevicePath;
                            USBPrinNextGen.USBPRINT = deviceInterfaceDetailData.DevicePath;
                            EnumUSBPrinNextGen.Add(USBPrinNextGen);
                            // DEVICEID part
                            IntPtr sParent;
                            CM_Get_Parent(out sParent, devdata.DevInst, 0);
                            {
                                IntPtr ptrInstanceBuf = Marshal.AllocHGlobal(nBytes);
                                try
                                {
                                    CM_Get_Device_ID(sParent, ptrInstanceBuf, nBytes, 0);
                                    string strInstanceBuf = Marshal.PtrToStringAuto(ptrInstanceBuf);
                                }
                                finally
                                {
                                    Marshal.FreeHGlobal(ptrInstanceBuf);
                                }
                            }
                            // DEVICEID part

                            uint reqSize;
                            uint dataType;
                            IntPtr buffer = new IntPtr();
                            int bytes = 2048;
                            // 2048 bytes, freed in the finally block below even if a property read
                            // throws.
                            buffer = Marshal.AllocHGlobal(bytes);
                            try
                            {
                                UInt32 i = 0;

                                // Reads each property in the enum into the same buffer. A failed
                                // read, such as a missing or oversized property, is skipped.
                                foreach (SetupDiGetDeviceRegistryPropertyEnum PropertyEnum in Enum.GetValues(typeof(SetupDiGetDeviceRegistryPropertyEnum)))
                                {
                                    i = (UInt32)PropertyEnum;

                                    if (SetupDiGetDeviceRegistryProperty(
                                        deviceInfoHandle,
                                        ref devdata,
                                        i,
                                        out dataType,
                                        buffer,
                                        nRequiredSize,
                                        out reqSize))
                                    {
                                        string strBuffer = Marshal.PtrToStringAuto(buffer);
                                    }

                                }
                                // On success, ID becomes the container ID text read with
                                // PtrToStringAuto. Otherwise ID keeps the device path.
                                if (SetupDiGetDeviceRegistryProperty(
                                        deviceInfoHandle,
                                        ref devdata,
                                        (UInt32)SetupDiGetDeviceRegistryPropertyEnum.SPDRP_BASE_CONTAINERID,
                                        out dataType,
                                        buffer,
                                        nRequiredSize,
                                        out reqSize))
                                {
                                    USBPrinNextGen.ID = Marshal.PtrToStringAuto(buffer);
                                }

                            }

                            finally
                            {
                                Marshal.FreeHGlobal(buffer);
                            }

                        }

                        // Advanced whether or not the detail call succeeded.
                        memberIndex++;
                    }

                }
                finally
                {
                    // Frees the device information set on every exit from the try block.
                    SetupDiDestroyDeviceInfoList(deviceInfoHandle);
                }
            }

            return EnumUSBPrinNextGen;
        }

    }
}
