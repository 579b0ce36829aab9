/*
 * Three facing directions; None is first and so the default value.
 */
namespace Fungus
{
public enum FacingDirection
{
	None,
	Left,
	Right
}
}
