/*
 * Writes a tracker component's settings and its recorded waypoint groups into one
 * semicolon-separated text file when the saveDataNOW flag is ticked, in edit mode as well as play
 * mode. Update clears the flag, empties any earlier settings text and starts the settings
 * coroutine before the waypoint coroutine. Each coroutine does all its work before its first
 * yield, and StartCoroutine runs a coroutine up to that yield at once. So the settings string in
 * omtSettingsToWrite is finished before SaveWaypointData joins it with the table in dataToWrite
 * and writes the file.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class OMTSaveWaypointData_CSV_CS : MonoBehaviour
{
    // General Variables
    public OMT_CS omtComponent;
    public bool saveDataNOW; // Option to save the waypoint data instantly via a CSV file
    public DataSaveOptions dataToSave; // OMT settings, waypoint data, or both
    // LOCAL VARIABLES
    private string finalFileName;

    public string fileName = "Waypoint Data";
    public string fileExtension = "csv";
    /// <summary>
    /// Joined to the file name with "/"; File.WriteAllText does not create missing folders, so this
    /// directory must already exist.
    /// </summary>
    public string filePath = "C:/Test";
    public bool prefixFileNameWithDateAndTime; // (optional) Adds the date/time to the file name
    /// <summary>
    /// Only the order of groups in the file changes; the waypoints inside each group keep their
    /// order.
    /// </summary>
    public bool reverseWaypointGroupOrder;
    /// <summary>
    /// When false, an existing file with the same name is overwritten.
    /// </summary>
    public bool stopIfFileExists;
    private string dataToWrite;
    private string omtSettingsToWrite;

    void Update()
    {
        // Works as a one-shot button: the flag is reset before anything else, so one tick gives
        // exactly one save, even in edit mode, where Update runs when the editor repaints.
        if (saveDataNOW)
        {
            saveDataNOW = false;
            // A waypoint-only save must not write the settings left from an earlier save.
            omtSettingsToWrite = "";
            if (dataToSave == DataSaveOptions.All || dataToSave == DataSaveOptions.OMTSettings)
            {
                // Must start before the waypoint save, which reads omtSettingsToWrite when it
                // writes the file.
                StartCoroutine(SaveOMTSettings());
            }

            if (dataToSave == DataSaveOptions.All || dataToSave == DataSaveOptions.WaypointData)
            {
                // Passes the tracker's own list; the optional reverse below works on a copy of it.
                StartCoroutine(SaveWaypointData(omtComponent.waypointGroups));
            }
            else
            {
                // Settings only: the writer gets no groups, so the file holds the settings and an empty table.
                StartCoroutine(SaveWaypointData(new List<OMT_CS.WayPointsClass>()));
            }
        }

    } // END UPDATE

    // SAVE OMT SETTINGS METHOD (CSV)
    public IEnumerator SaveOMTSettings()
    {
        // A header row of field names ends with "#" and a newline, and a row of values follows in
        // the same order. Enums are written as their integer values, which the "(0=...)" hints in
        // the header decode.
        omtSettingsToWrite =
            "trackingActive;" +
            "trackThis (Transform Name);" +
            "autoAssigntrackThis;" +
            "waypointPlottingModes (0=Groups 1=Continous);" +
            "waypointsIDPrefix;" +
            "waypointIntervalModes (0=Distance 1=Seconds 2=Both);" +
            "waypointIntervalDistance;" +
            "waypointIntervalSeconds;" +
            "maxNumberOfwaypointsGroupPlottingModeRemoval (0=None 1=Active 2=Extreme);" +
            "maxNumberOfwaypoints;" +
            "storeRotations;" +
            "storeTimeStamp;" +
            "showGizmos;" +
            "absoluteWaypoint;" +
            "absoluteWayPointOffset.x;" +
            "absoluteWayPointOffset.y;" +
            "absoluteWayPointOffset.z;" +
            "offsetWaypointPlottingMethod (0=Manual 1=Percentage 2=Actual);" +
            "offsetManualAmount.x;" +
            "offsetManualAmount.y;" +
            "offsetManualAmount.z;" +
            "offsetMinPosition.x;" +
            "offsetMinPosition.y;" +
            "offsetMinPosition.z;" +
            "offsetMaxPosition.x;" +
            "offsetMaxPosition.y;" +
            "offsetMaxPosition.z;" +
            "offsetWithThisObjectPosition;" +
            "mergeActiveWaypointGroup;" +
            "activeWaypointGroupMergeSpeed;" +
            "adjustMergingSpeedWithMergeRatePercentage;" +
            "activeMergeRatePercentage;" +
            "nonActiveWaypointMergeModes;" +
            "mergeNonActiveWaypointGroups;" +
            "nonActiveWaypointGroupMergeSpeed;" +
            "notes;" + // User written notes about the settings
            "#\n";

        omtSettingsToWrite += omtComponent.trackingActive + ";";

        // Unity objects test false when null or destroyed, so a missing reference is written as
        // the text "null" and a present one by its transform name only.
        if (omtComponent.trackThis)
        {
            omtSettingsToWrite += omtComponent.trackThis.transform.name + ";";
        }
        else
        {
            omtSettingsToWrite += "null" + ";";
        }

        omtSettingsToWrite += omtComponent.autoAssigntrackThis + ";";
        omtSettingsToWrite += ((int)omtComponent.waypointPlottingModes) + ";";
        omtSettingsToWrite += omtComponent.waypointsIDPrefix + ";";
        omtSettingsToWrite += ((int)omtComponent.waypointIntervalModes) + ";";
        // "G" formatting follows the current culture, so a machine that uses a comma as decimal
        // separator writes 1.5 as "1,5"; the semicolon separators keep such values in one cell.
        omtSettingsToWrite += omtComponent.waypointIntervalDistance.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.waypointIntervalSeconds.ToString("G") + ";";
        omtSettingsToWrite += ((int)omtComponent.maxNumberOfwaypointsGroupPlottingModeRemoval) + ";";
        omtSettingsToWrite += omtComponent.maxNumberOfwaypoints + ";";
        omtSettingsToWrite += omtComponent.storeRotations + ";";
        omtSettingsToWrite += omtComponent.storeTimeStamp + ";";
        omtSettingsToWrite += omtComponent.showGizmos + ";";
        omtSettingsToWrite += omtComponent.absoluteWaypoint + ";";
        omtSettingsToWrite += omtComponent.absoluteWayPointOffset.x.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.absoluteWayPointOffset.y.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.absoluteWayPointOffset.z.ToString("G") + ";";
        omtSettingsToWrite += ((int)omtComponent.offsetWaypointPlottingMethod) + ";";
        omtSettingsToWrite += omtComponent.offsetManualAmount.x.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetManualAmount.y.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetManualAmount.z.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetMinPosition.x.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetMinPosition.y.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetMinPosition.z.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetMaxPosition.x.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetMaxPosition.y.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.offsetMaxPosition.z.ToString("G") + ";";

        if (omtComponent.offsetWithThisObjectPosition)
        {
            omtSettingsToWrite += omtComponent.offsetWithThisObjectPosition.transform.name + ";";
        }
        else
        {
            omtSettingsToWrite += "null" + ";";
        }

        omtSettingsToWrite += omtComponent.mergeActiveWaypointGroup + ";";
        omtSettingsToWrite += omtComponent.activeWaypointGroupMergeSpeed.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.adjustMergingSpeedWithMergeRatePercentage + ";";
        omtSettingsToWrite += omtComponent.activeMergeRatePercentage.ToString("G") + ";";
        omtSettingsToWrite += ((int)omtComponent.nonActiveWaypointMergeModes) + ";";
        omtSettingsToWrite += omtComponent.mergeNonActiveWaypointGroups + ";";
        omtSettingsToWrite += omtComponent.nonActiveWaypointGroupMergeSpeed.ToString("G") + ";";
        omtSettingsToWrite += omtComponent.notes + ";";
        // The blank lines after the closing "#" separate the settings block from the waypoint
        // table that follows in the same file.
        omtSettingsToWrite += "#\n\n\n\n\n";

        yield return null;
    }

    // SAVE WAYPOINT DATA METHOD (CSV)
    public IEnumerator SaveWaypointData(List<OMT_CS.WayPointsClass> waypointGroups)
    {
        if (reverseWaypointGroupOrder)
        {
            // Reverses a copy, so the tracker's stored order stays as it is.
            waypointGroups = new List<OMT_CS.WayPointsClass>(waypointGroups);
            waypointGroups.Reverse();
        }

        if (prefixFileNameWithDateAndTime)
        {
            // The stamp is month-day-year then 24-hour hour-minute-second, using hyphens rather
            // than colons so it is valid in a file name; saves made within the same second get the
            // same name.
            finalFileName = fileName + " - " + System.DateTime.Now.ToString("MM-dd-yyyy - HH-mm-ss") + "." + fileExtension;
        }
        else
        {
            finalFileName = fileName + "." + fileExtension;
        }

        // Stops before anything is built or written; settings already computed for this save are
        // simply not written.
        if (stopIfFileExists && File.Exists(filePath + "/" + finalFileName))
        {
            Debug.LogWarning("File Exists! - " + filePath + "/" + finalFileName);

            yield break;
        }

        // The header row ends without a newline, so the first group marker lands at the end of
        // this line.
        dataToWrite =
            "Waypoint Group ID;" +
            "Waypoint Group Is Active;" +
            "Waypoint Total;" +
            "Waypoint Position (X);" +
            "Waypoint Position (Y);" +
            "Waypoint Position (Z);" +
            "Waypoint Rotation (X);" +
            "Waypoint Rotation (Y);" +
            "Waypoint Rotation (Z);" +
            "Waypoint Rotation (W);" +
            "Waypoint Scale (X);" +
            "Waypoint Scale (Y);" +
            "Waypoint Scale (Z);" +
            "Waypoint Time Stamp (Seconds);";

        for (int x = 0; x < waypointGroups.Count; x++)
        {
            // Each group opens with "*" and its rows start with a newline. With two groups of 2
            // and 1 waypoints this gives: header*, row, row*, row. Every marker but the first sits
            // at the end of the previous group's last row. A group with no waypoints adds only
            // "*".
            dataToWrite += "*";

            // Loops to waypointTotal, not to a list length, so the position, rotation, scale and
            // time-stamp lists of the group must each hold at least that many entries. Each row
            // repeats the group's id, active state and total.
            for (int y = 0; y < waypointGroups[x].waypointTotal; y++)
            {
                dataToWrite += "\n" +
                    waypointGroups[x].id + ";" + waypointGroups[x].activeWaypointGroup.ToString() + ";" +
                    waypointGroups[x].waypointTotal.ToString("G") + ";" +
                    waypointGroups[x].waypointPosition[y].x.ToString("G") + ";" + waypointGroups[x].waypointPosition[y].y.ToString("G") + ";" +
                    waypointGroups[x].waypointPosition[y].z.ToString("G") + ";" + waypointGroups[x].waypointRotation[y].x.ToString("G") + ";" +
                    waypointGroups[x].waypointRotation[y].y.ToString("G") + ";" + waypointGroups[x].waypointRotation[y].z.ToString("G") + ";" +
                    waypointGroups[x].waypointRotation[y].w.ToString("G") + ";" + waypointGroups[x].waypointScale[y].x.ToString("G") + ";" +
                    waypointGroups[x].waypointScale[y].y.ToString("G") + ";" + waypointGroups[x].waypointScale[y].z.ToString("G") + ";" +
                    waypointGroups[x].waypointTimeStamp[y].ToString("G") + ";";
            }
        }

        // Settings text comes first; it is empty for a waypoint-only save, so the file then starts
        // with the table header.
        File.WriteAllText(filePath + "/" + finalFileName, omtSettingsToWrite + dataToWrite);

        Debug.Log("Your file was saved here: " + filePath + "/" + finalFileName);

        yield return null;
    }

    /// <summary>
    /// Chooses which parts Update saves: All writes both blocks, OMTSettings writes the settings
    /// plus an empty table, WaypointData writes only the table.
    /// </summary>
    public enum DataSaveOptions
    {
        All,
        OMTSettings,
        WaypointData
    }
}
