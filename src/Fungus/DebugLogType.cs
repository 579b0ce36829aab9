namespace Fungus {

/**
 * Describe a LOG COMMAND type
 */
public enum DebugLogType
{
    /// <summary>
    /// Info is value 0 and the default; reordering would change serialized choices.
    /// </summary>
    Info,
    Warning,
    Error
}

}
