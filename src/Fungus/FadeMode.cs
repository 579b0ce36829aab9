/*
 * Two fade options, Alpha and Color; Alpha is the default value.
 */
namespace Fungus {

public enum FadeMode
{
    Alpha,
    Color
}

}
