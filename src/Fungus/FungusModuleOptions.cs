/*
 * Three module options; UseGlobalVariables is first and so the default.
 */
namespace Fungus
{

public enum FungusModuleOptions
{
    UseGlobalVariables,
    UseFungusVariable,
    NoFungusModule
}
}
