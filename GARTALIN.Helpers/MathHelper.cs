namespace GARTALIN.Helpers;

public static class MathHelper
{
    /// <summary>
    /// Speed of sound in air at 20 °C, in metres per second.
    /// </summary>
    private const double SPEED_OF_SOUND = 343.0;
    private const double METERS_PER_FOOT = 0.3048;
    private const double INCHES_PER_FOOT = 12.0;
    private const double EPSILON = 1e-6;

    public static bool AreClose(double a, double b)
    {
        return a == b || Math.Abs(a - b) <= EPSILON * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
    }

    public static double MetersToMilliseconds(double meters) => meters / SPEED_OF_SOUND * 1000.0;

    public static double MillisecondsToMeters(double milliseconds) => milliseconds / 1000.0 * SPEED_OF_SOUND;

    public static double FeetInchesToMeters(double feet, double inches) => (feet + inches / INCHES_PER_FOOT) * METERS_PER_FOOT;

    /// <summary>
    /// Splits a length into whole feet and the remaining inches.
    /// </summary>
    public static (double, double) MetersToFeetInches(double meters)
    {
        double totalFeet = meters / METERS_PER_FOOT;
        double feet = Math.Floor(totalFeet);
        return (feet, (totalFeet - feet) * INCHES_PER_FOOT);
    }
}
