using System;
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

// This class manages a queue (list) of Commands.
public class CommandManager
{
    // List of queued commands
    protected List<Command> queue;

    // Bool dictionary used to "block" commands from buckets in commandLoop.
    // Commands of some types should provide a bucket ID to belong to a "bucket".
    // For this process to work, commands need to be processed in a FIFO order.
    // This is because a queue may contain e.g. 200 commands with one of the
    // commands being required to run in order to continue any further processing.
    // This also provides prioritization - important commands such as new zone
    // state by definition don't belong to reorderable buckets and will be processed
    // asap.
    private Dictionary<Command.Bucket, bool> buckets;

    // Only written in editor
    private string debugSummaryString;
    
    // Initialize.
    public CommandManager()
    {
        // The capacity only presizes the list. The queue can grow past 100.
        queue   = new List<Command>(100);
        buckets = new Dictionary<Command.Bucket, bool>();
    }

    // Queues a command
    public void Queue(Command command)
    {
        queue.Add(command);
    }

    // Runs some of the queued commands depending on implementation (Frequent count, or time)
    public void RunCommands()
    {
        GameManager.GameState state = GameManager.main.state;
        // Reservations last a single pass, so a bucket blocked last frame gets a fresh try.
        buckets.Clear(); // Remove all bucket reservations.

        int i = 0;
        // iLen feeds only the summary. The loop rechecks queue.Count, so commands appended during
        // this pass are handled in it too.
        int iLen = queue.Count;

        // Debug stuff - not part of the command processing, only written in editor (see Application.isEditor below)
        int debugRuns    = 0;
        int debugCant    = 0;
        int debugBlocked = 0;

        while (i < queue.Count)
        {
            Command cmd = queue[i];

            if (cmd != null)
            {
                Command.Bucket bucket = cmd.GetBucket();

                if (ServerManager.main.debugConnection && !Zone.IsActive())
                {
                    UnityEngine.Debug.Log("[CommandManager] Trying cmd " + cmd + " (can run? " + cmd.CanRun(state) + ", bucket? " + buckets.ContainsKey(bucket) + ")");
                }

                // Once one command in a bucket can't run, every later command in that bucket is
                // skipped for the rest of the pass. This keeps per-bucket order while other
                // buckets go on.
                if (!buckets.ContainsKey(bucket))
                {
                    if (cmd.CanRun(state))
                    {
                        Stopwatch timer = new Stopwatch();
                        timer.Start();

                        try
                        {
                            // An exception is logged and the command is still removed. A failing
                            // command is never retried and does not hold up its bucket.
                            cmd.Run();
                        }
                        catch (Exception e)
                        {
                            UnityEngine.Debug.Log("Command exception: " + e.Message + "\n" + e.StackTrace);
                        }

                        // i stays the same, because the next command shifts into slot i.
                        queue.RemoveAt(i);

                        debugRuns++;

                        timer.Stop();

                        if (Application.isEditor)
                        {
                          if (timer.Elapsed.TotalSeconds > 0.20f) { UnityEngine.Debug.Log("[CommandManager] Slow command " + cmd.identity + ": " + timer.Elapsed.TotalSeconds); }
                        }
                    }
                    else
                    {
                        // Reserving the bucket makes later commands of the same bucket wait behind
                        // this one.
                        buckets[bucket] = true;
                        i++;

                        debugCant++;
                    }
                }
                else
                {
                    // We queue the next command
                    i++;

                    debugBlocked++;
                }
            }
            else
            {
                // Null entries are dropped without advancing i.
                queue.RemoveAt(i);
            }
        }

        if (Application.isEditor)
        {
            this.debugSummaryString = String.Format("Processed {0} cmds, {1} ran, {2} couldn't run, {3} blocked", iLen, debugRuns, debugCant, debugBlocked);
        }
    }

    // Log command queue contents
    public void Log()
    {
        GameManager.GameState state = GameManager.main.state;

        UnityEngine.Debug.Log("[CommandManager] Last run: " + this.debugSummaryString);
        UnityEngine.Debug.Log("[CommandManager] Queued commands:");
        for (int i = 0; i < queue.Count; i++)
        {
            UnityEngine.Debug.Log("#" + i + " - " + queue[i] + " - Bucket " + queue[i].GetBucket() + " - Can run? " + queue[i].CanRun(state));
        }
    }

    // Resets the queue. May be a good idea when returning to main menu.
    public void Clear()
    {
        queue.Clear();
    }
}
