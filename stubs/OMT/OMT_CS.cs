// Stand-in for the OMT waypoint tracker component: its settings and waypoint data fields only, no tracking.
using System.Collections.Generic;
using UnityEngine;

public class OMT_CS : MonoBehaviour
{
    public enum waypointPlottingModeTypes { Groups, Continous }
    public enum waypointIntervalTypes { Distance, Seconds, Both }
    public enum maxNumberOfwaypointsGroupPlottingModeRemovalTypes { None, Active, Extreme }
    public enum offsetWaypointPlottingMethodSelection { Manual, Percentage, Actual }
    public enum nonActiveWaypointMergeTypes { None, Merge }

    [System.Serializable]
    public class WayPointsClass
    {
        public string id;
        public bool activeWaypointGroup;
        public int waypointTotal;
        public List<Vector3> waypointPosition = new List<Vector3>();
        public List<Quaternion> waypointRotation = new List<Quaternion>();
        public List<Vector3> waypointScale = new List<Vector3>();
        public List<float> waypointTimeStamp = new List<float>();
    }

    public List<WayPointsClass> waypointGroups = new List<WayPointsClass>();
    public bool trackingActive;
    public GameObject trackThis;
    public bool autoAssigntrackThis;
    public waypointPlottingModeTypes waypointPlottingModes;
    public string waypointsIDPrefix = "";
    public waypointIntervalTypes waypointIntervalModes;
    public float waypointIntervalDistance;
    public float waypointIntervalSeconds;
    public maxNumberOfwaypointsGroupPlottingModeRemovalTypes maxNumberOfwaypointsGroupPlottingModeRemoval;
    public int maxNumberOfwaypoints;
    public bool storeRotations;
    public bool storeTimeStamp;
    public bool showGizmos;
    public bool absoluteWaypoint;
    public Vector3 absoluteWayPointOffset;
    public offsetWaypointPlottingMethodSelection offsetWaypointPlottingMethod;
    public Vector3 offsetManualAmount;
    public Vector3 offsetMinPosition;
    public Vector3 offsetMaxPosition;
    public GameObject offsetWithThisObjectPosition;
    public bool mergeActiveWaypointGroup;
    public float activeWaypointGroupMergeSpeed;
    public bool adjustMergingSpeedWithMergeRatePercentage;
    public float activeMergeRatePercentage;
    public nonActiveWaypointMergeTypes nonActiveWaypointMergeModes;
    public bool mergeNonActiveWaypointGroups;
    public float nonActiveWaypointGroupMergeSpeed;
    public string notes = "";
    public int waypointCountActiveTotal;
    public int waypointCountCurrentTotal;
    public int waypointTotalSinceStart;
}
