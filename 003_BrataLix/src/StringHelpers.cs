using System;

/// <summary>
/// String helper methods.
/// </summary>
class StringHelpers
{
}
