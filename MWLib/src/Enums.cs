namespace MWLib
{
    /// <summary>
    /// The editor modes. Software and Hardware pick a key's software or hardware-script macros;
    /// the Novice and Advanced modes pick the scriplet methods (methods or hwmethods), and Backend
    /// and Frontend check recorded keys against the hardware usage table.
    /// </summary>
    public enum GUIMode
    {
        Software,
        SoftwareOnly,
        Hardware,
        HardwareOnly,
        Novice,
        Novice_h,
        Advanced,
        Advanced_h,
        Backend,
        Frontend
    }

    public enum MacroState
    {
        None,
        Press,
        Release
    }

    public enum RecordingMode
    {
        New
    }

    /// <summary>
    /// Input reports are keyed by their config class name, which MW.GetInputReportType parses
    /// into this enum, so each input report class needs a member of the same name.
    /// </summary>
    public enum InputReport
    {
        None,
        GeneralData,
        DeviceState,
        Descriptor,
        DumpEeprom,
        Acknowledgement
    }
}
