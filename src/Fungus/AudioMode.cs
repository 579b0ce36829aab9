/*
 * Two audio choices, Beeps or SoundEffect, with Beeps as the default.
 */
namespace Fungus {

public enum AudioMode
{
    Beeps,
    SoundEffect
}

}
