namespace Fungus
{

/**	An interface for ILocalizable items.
* These items aren't in the scene or in assets so the
* existing ILocalizeable can't be used.
*/
public interface ILocalizable
{
	
	/// <summary>
	/// Implementations must supply all four members.
	/// </summary>
	string GetStandardText();
	
	void SetStandardText(string standardText);
	
	string GetDescription();
	
	string GetStringId();
	
}

}
