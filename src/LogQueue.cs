using System.Collections.Generic;

/// <summary>
/// The last max log lines, oldest first; GetLog joins them one a line.
/// </summary>
public class LogQueue
{
    private int max;
    private Queue<string> queue;

    public LogQueue(int max)
    {
        this.max = max;
        this.queue = new Queue<string>();
    }

    public void AddLog(string log)
    {
        queue.Enqueue(log);
        while (queue.Count > max)
        {
            queue.Dequeue();
        }
    }

    public string GetLog()
    {
        return string.Join("\n", queue.ToArray());
    }
}
