namespace MWLib
{
    /// <summary>
    /// The settings file AppSettings\app.xml (see MW.LoadUserAppSetting). ErrorLog is "1" to log
    /// errors, "0" not to; an Enable* value of "0" turns that feature off.
    /// </summary>
    public class AppSettings
    {
        public string Font { get; set; }
        public string Mode { get; set; }
        public string ErrorLog { get; set; }
        public string EnableHWMode { get; set; }
        public string EnableWizards { get; set; }
        public string EnableAdvancedEditor { get; set; }
    }
}
