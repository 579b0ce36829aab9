namespace Fungus
{

/// <summary>
/// Stop is the default. Keep the order, since serialized fields hold the numeric value.
/// </summary>
public enum CallMode
{
    Stop,       // Stops executing commands in the calling block
    Continue,   // Continues executing commands in the calling block
    WaitUntilFinished  // Waits for the called block to finish before continuing
}

}
