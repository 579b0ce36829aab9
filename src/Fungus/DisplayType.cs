namespace Fungus
{

/// <summary>
/// None is 0 and the default, so new fields leave the display unchanged.
/// </summary>
public enum DisplayType
{
	None,				// Do not change the display
	Show, 				// Will fade the sprite in and move it to the target
	Hide,				// Will fade the sprite out and move it to the target
	Replace, 			// Will instantly replace the previous sprite on the stage
	MoveToFront 		// Moves the character to the front of the stage
}
}
