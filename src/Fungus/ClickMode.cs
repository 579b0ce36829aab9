/*
 * Four click options; Disabled comes first and is the default value.
 */
namespace Fungus {

public enum ClickMode
{
    Disabled,
    ClickAnywhere,
    ClickOnDialog,
    ClickOnButton
}

}
