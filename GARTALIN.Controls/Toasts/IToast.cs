namespace GARTALIN.Controls.Toasts;

public interface IToast
{
    /// <summary>
    /// How long the toast stays after it is queued; null keeps it until it is dismissed.
    /// </summary>
    TimeSpan? DismissDelay { get; }
}
