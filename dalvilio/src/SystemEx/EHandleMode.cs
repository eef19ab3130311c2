namespace dalvilio.SystemEx
{
    /// <summary>
    /// What CheckProgrammProgrammInfo does with a watched program.
    /// </summary>
    public enum EHandleMode
    {
        Kill,
        Restart,
        Start
    }
}
