namespace DataTransfer.PL.WinForm
{
    /// <summary>
    /// Which box of the settings dialog the chosen file goes to.
    /// </summary>
    public enum OpenFileOrigin
    {
        TrovaFileMdb,
        TrovaTextEditor
    }
}
