/*
 * Two slots of the same value: Front is written each frame, and Swap moves it to Back so the
 * previous frame's value stays readable next to the current one.
 */
public class DoubleBuffer<T>
{
    private T _back;

    /// <summary>
    /// The current value.
    /// </summary>
    public T Front { get; set; }

    /// <summary>
    /// The value Front held at the last Swap.
    /// </summary>
    public T Back { get { return _back; } }

    /// <summary>
    /// Copies Front into Back; Front keeps its value until it is written again.
    /// </summary>
    public void Swap()
    {
        _back = Front;
    }
}
