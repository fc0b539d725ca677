namespace WelbeVan.Properties
{
	
	
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.5.0.0")]
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
		
		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("44, 58")]
		public global::System.Drawing.Point MainFormLocation
		{
			get
			{
				return ((global::System.Drawing.Point)(this["MainFormLocation"]));
			}
			set
			{
				this["MainFormLocation"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1242, 723")]
		public global::System.Drawing.Size MainFormSize
		{
			get
			{
				return ((global::System.Drawing.Size)(this["MainFormSize"]));
			}
			set
			{
				this["MainFormSize"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("267")]
		public int HorizontalSplitterDistance
		{
			get
			{
				return ((int)(this["HorizontalSplitterDistance"]));
			}
			set
			{
				this["HorizontalSplitterDistance"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("149")]
		public int LeftVerticalSplitterDistance
		{
			get
			{
				return ((int)(this["LeftVerticalSplitterDistance"]));
			}
			set
			{
				this["LeftVerticalSplitterDistance"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("424")]
		public int RightVerticalSplitterDistance
		{
			get
			{
				return ((int)(this["RightVerticalSplitterDistance"]));
			}
			set
			{
				this["RightVerticalSplitterDistance"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Maximized")]
		public string MainFormWindowState
		{
			get
			{
				return ((string)(this["MainFormWindowState"]));
			}
			set
			{
				this["MainFormWindowState"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool IsUpgradeRequired
		{
			get
			{
				return ((bool)(this["IsUpgradeRequired"]));
			}
			set
			{
				this["IsUpgradeRequired"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool UseMySqlForms {
			get {
				return ((bool)(this["UseMySqlForms"]));
			}
			set {
				this["UseMySqlForms"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool UseFirebirdForms {
			get {
				return ((bool)(this["UseFirebirdForms"]));
			}
			set {
				this["UseFirebirdForms"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
		public string MySqlServerIp {
			get {
				return ((string)(this["MySqlServerIp"]));
			}
			set {
				this["MySqlServerIp"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool EnableAverageCallDurationCalculation {
			get {
				return ((bool)(this["EnableAverageCallDurationCalculation"]));
			}
			set {
				this["EnableAverageCallDurationCalculation"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("30")]
		public int LastDaysToLoad {
			get {
				return ((int)(this["LastDaysToLoad"]));
			}
			set {
				this["LastDaysToLoad"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool FormsUseLastModifiedTime {
			get {
				return ((bool)(this["FormsUseLastModifiedTime"]));
			}
			set {
				this["FormsUseLastModifiedTime"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool FormsUseCreatedTime {
			get {
				return ((bool)(this["FormsUseCreatedTime"]));
			}
			set {
				this["FormsUseCreatedTime"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool FormsUseControlTime {
			get {
				return ((bool)(this["FormsUseControlTime"]));
			}
			set {
				this["FormsUseControlTime"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string FormTimeControlName {
			get {
				return ((string)(this["FormTimeControlName"]));
			}
			set {
				this["FormTimeControlName"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("300")]
		public int MySqlQueryTimeout {
			get {
				return ((int)(this["MySqlQueryTimeout"]));
			}
			set {
				this["MySqlQueryTimeout"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("7")]
		public int NumberOfDaysToPreload
		{
			get
			{
				return ((int)(this["NumberOfDaysToPreload"]));
			}
			set
			{
				this["NumberOfDaysToPreload"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("7")]
		public int NumberOfDaysToPostload {
			get {
				return ((int)(this["NumberOfDaysToPostload"]));
			}
			set {
				this["NumberOfDaysToPostload"] = value;
			}
		}
	}
}
