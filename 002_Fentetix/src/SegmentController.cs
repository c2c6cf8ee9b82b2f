/*
 * Tracks which player segments the current player belongs to. InitSegments receives segment IDs,
 * keeps the raw list, and maps each ID found in SegmentIDs to its SegmentEnum, skipping unknown
 * IDs and duplicates. IsPlayerInSegment answers with a three-way status, so callers can tell
 * unknown membership before InitSegments runs from a negative answer.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SegmentController
{
    public static bool SegmentsInitalized
    {
        get
        {
            return _segmentsInit;
        }
    }

    public static void InitSegments(List<string> segments)
    {
        // The passed list itself is stored, and GetAllSegmentIDs returns that same reference,
        // unknown IDs included.
        CurrentSegmentIDs = segments;
        CurrentSegments.Clear();
        foreach (var id in CurrentSegmentIDs)
        {
            SegmentEnum? segment = SegmentFromID(id);
            if(segment != null && !CurrentSegments.Contains(segment.Value))
            {
                CurrentSegments.Add(segment.Value);
            }
        }
        
        _segmentsInit = true;
    }

    public static List<string> GetAllSegmentIDs()
    {
        return CurrentSegmentIDs;
    }

    /// <summary>
    /// Returns the first enum whose ID list contains the string, or null when none does.
    /// </summary>
    static SegmentEnum? SegmentFromID(string id)
    {
        foreach (SegmentEnum key in SegmentIDs.Keys)
        {
            if (SegmentIDs[key].Contains(id))
            {
                return key;
            }
        }
        return null;
    }

    public static SegmentStatus IsPlayerInSegment(SegmentEnum seg)
    {
        if (!SegmentsInitalized)
            return SegmentStatus.SegmentsNotInitalized;
        return CurrentSegments.Contains(seg) ? SegmentStatus.PlayerInSegment : SegmentStatus.PlayerNotInSegment;
    }

    /// <summary>
    /// A segment can match several IDs; two matching IDs for one segment still add it once.
    /// </summary>
    public static Dictionary<SegmentEnum, List<string>> SegmentIDs = new Dictionary<SegmentEnum, List<string>>()
    {
        {SegmentEnum.NonSpender, new List<string>(){"3CF1E3F5325E02CD", "C736CB155F19415A"} },
        {SegmentEnum.LowSpender, new List<string>(){"14B0B5DCF310F6A9", "5C3759482A9B0208"} },
        {SegmentEnum.HighSpender, new List<string>(){"F99E17D91EE1545"} },
        {SegmentEnum.VeryHighSpender, new List<string>(){"335A211C6ECD39B2"} },
        {SegmentEnum.SpenderWithNoRecentSpend, new List<string>(){"B8374D85E00A4D96"} }
    };

    static bool _segmentsInit = false;
    static List<string> CurrentSegmentIDs = new List<string>();
    static List<SegmentEnum> CurrentSegments = new List<SegmentEnum>();

    public enum SegmentEnum
    {
        NonSpender,
        LowSpender,
        HighSpender,
        VeryHighSpender,
        SpenderWithNoRecentSpend
    }

}

public enum SegmentStatus
{
    SegmentsNotInitalized,
    PlayerNotInSegment,
    PlayerInSegment
}
