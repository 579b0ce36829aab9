/*
 * Two execution states, Idle and Executing; Idle is the default value.
 */
namespace Fungus
{

public enum ExecutionState
{
	Idle,
	Executing
}
}
