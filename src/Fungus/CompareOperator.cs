/*
 * Six comparison operators: equality, inequality and the four ordered comparisons.
 */
namespace Fungus {

public enum CompareOperator
{
    Equals,
    NotEquals,
    LessThan,
    GreaterThan,
    LessThanOrEquals,
    GreaterThanOrEquals
}

}
