using System.Text;

namespace Fungus
{

/**	Interface for components that can do string variable substitution.   
*/
public interface IStringSubstituter
{
	StringBuilder _StringBuilder { get; }
	
	/// <summary>
	/// Strings are immutable, so this overload returns its result; the builder overload returns
	/// only a bool.
	/// </summary>
	string SubstituteStrings(string input);
	
	bool SubstituteStrings(StringBuilder input);
}

}
