/*
 * Five audio control actions: play once, loop, pause, stop, change volume.
 */
namespace Fungus
{

public enum ControlAudioType
{
    PlayOnce, 
    PlayLoop, 
    PauseLoop, 
    StopLoop, 
    ChangeVolume
}
}
