/*
 * Three screen options: Toggle, Fullscreen or Windowed; Toggle is the default.
 */
namespace Fungus {

public enum FullscreenMode
{
    Toggle,
    Fullscreen,
    Windowed
}

}
