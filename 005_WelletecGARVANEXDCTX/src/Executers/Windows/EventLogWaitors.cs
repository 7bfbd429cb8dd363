using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.DCTX.Executers.Windows;

internal static class EventLogWaitors
{
    public static List<(int, string)> Indexes { get; set; } = new List<(int, string)>();
    public static int Index { get; set; } = 0;

    public static object locker = new object();

    public static int AddWaitor(string desc)
    {
        lock (locker)
        {
            Index++;
            EventLogWaitors.Indexes.Add((Index, desc));
            return Index;
        }
    }

    public static (bool result, string who) Contains(int idx)
    {
        lock (locker)
        {
            if (EventLogWaitors.Indexes.Any(i => i.Item1 == idx))
            {
                return (true, EventLogWaitors.Indexes.Find(i => i.Item1 == idx).Item2);
            }

            return (false,string.Empty);
        }

    }
    public static void RemoveFirstWaitor()
    {
        lock (locker)
        {
            if (EventLogWaitors.Indexes.Count > 0)
            {
                CommonData.LogInfo($"Удаление waitIndex {EventLogWaitors.Indexes.First().Item1}");
                EventLogWaitors.Indexes.RemoveAt(0);
            }

        }
    }
    public static void RemoveWaitor(int idx)
    {
        lock (locker)
        {
            try
            {
                if (EventLogWaitors.Indexes.Count > 0)
                {
                    if (idx == 0)
                    {
                        EventLogWaitors.RemoveFirstWaitor();
                    }
                    else
                    {
                        EventLogWaitors.Indexes.RemoveAll(i => i.Item1 == idx);

                        CommonData.LogInfo($"Удаление waitIndex {idx}");
                    }

                }
            }
            catch (Exception ex)
            {
                CommonData.LogError($"EventLogWaitors.RemoveWaitor error: {ex.Message}");
            }

        }
    }
}
