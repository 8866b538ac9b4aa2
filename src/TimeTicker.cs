/// <summary>
/// Counts a clock down by the amount passed to each Update, reports the new value to on_update, and
/// once it drops below 0.5 stops and calls on_over once. Start sets the clock and both callbacks.
/// SetTime replaces only the clock, keeps the earlier callbacks and runs only while the value is
/// positive. Stop just halts further updates.
/// </summary>
public class TimeTicker
{

    public delegate void OnTimerOver();

    public delegate void UpdateTimer(float time);

    public float clock;

    private TimeTicker.UpdateTimer on_update;

    private TimeTicker.OnTimerOver on_over;

    private bool start;

    public TimeTicker()
    {
        this.start = false;
    }

    public void Start(float time, TimeTicker.UpdateTimer on_update = null, TimeTicker.OnTimerOver on_over = null)
    {
        this.start = true;
        this.clock = time;
        this.on_update = on_update;
        this.on_over = on_over;
    }

    public void Stop()
    {
        this.start = false;
    }

    public void Update(float t)
    {
        if (!this.start)
        {
            return;
        }
        this.clock -= t;
        if (this.on_update != null)
        {
            this.on_update(this.clock);
        }
        if (this.clock < 0.5f)
        {
            this.start = false;
            if (this.on_over != null)
            {
                this.on_over();
            }
        }
    }

    public float GetTime()
    {
        return this.clock;
    }

    internal void SetTime(float time)
    {
        this.clock = time;
        this.start = this.clock > 0f;
    }
}
