using System;

public static class FloatExtension
{
    /// <summary>
    /// The value rounded to the given number of decimals: 3.14159 with 1 gives 3.1.
    /// </summary>
    public static float GetFloat(this float value, int digits)
    {
        return (float)Math.Round(value, digits);
    }
}
