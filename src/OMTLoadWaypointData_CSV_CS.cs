using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Lets Update run in the editor, so ticking loadDataNow in the inspector loads data without
/// entering play mode.
/// </summary>
[ExecuteInEditMode]
public class OMTLoadWaypointData_CSV_CS : MonoBehaviour {

	public string				 												fileName								= "Waypoint Data.csv";								//insert the filename you wish to load data from here
	public string				 												filePath								= "C:/Test";							//filepath where waypoint data is loaded from

	private string																waypointsContainer;
	private string[]															waypointsGroup;
	private string[]															waypointdata;
	private string[]															waypointdataElements;
	
	private string																omtSettingsContainer;
	private string[]															omtSettingsGroup;
	private string[]															omtSettingsdata;
	
	public OMT_CS																omtComponent;
	public bool																	loadDataNow;
	public LoadMethods															loadMethod;
	public enum																	LoadMethods												{All, Waypoints, OMTSettings};	
	public bool																	setAllWaypointGroupsAsNonactive							= true;
	public WaypointDataAllocationMethods										waypointDataAllocation;
	public enum																	WaypointDataAllocationMethods							{Replace, AddToStart, AddToEnd};
	public bool 																reverseWaypointGroupOrder;
	
	private List <OMT_CS.WayPointsClass>										waypointDataLoaded										= new List<OMT_CS.WayPointsClass>(); 
	public bool																	findPreviousGameObjects;
	
	// Update is called once per frame
	void Update ()
	{
		//load everything from files
		if(loadDataNow && loadMethod == LoadMethods.All)
		{
			// Cleared before starting, so each tick of the flag loads only once, and only one of
			// the three branches can run.
			loadDataNow = false;
			// Each coroutine does all its work before its first yield, so waypoints are fully
			// loaded before the settings.
			StartCoroutine(LoadWaypointData());
			StartCoroutine(LoadOMTSettings());
		}	

		//load just waypoint group data
		if(loadDataNow && loadMethod == LoadMethods.Waypoints)
		{
			loadDataNow = false;
			StartCoroutine(LoadWaypointData());
		}
		
		//load just omt settings
		if(loadDataNow && loadMethod == LoadMethods.OMTSettings)
		{
			loadDataNow = false;
			StartCoroutine(LoadOMTSettings());
		}
	}

	// Load OMT Settings From File 
	IEnumerator LoadOMTSettings()
	{
		string omtSettingsLocation = filePath+"/"+fileName;
		if (System.IO.File.Exists(omtSettingsLocation) )
		{
			omtSettingsContainer = System.IO.File.ReadAllText(filePath+"/"+fileName);			//reads settings data from file
			// '#' separates sections and index 1 is the settings section, so a file with no '#'
			// throws here.
			omtSettingsGroup	 = omtSettingsContainer.Split ("#"[0]);							//splits the file into sections
			// The settings section must hold at least 36 fields, read by fixed position; a failed
			// parse throws and leaves the fields already assigned in place.
			omtSettingsdata 	 = omtSettingsGroup[1].Split(";"[0]);							//splits the settings section into its values
			omtComponent.trackingActive							= bool.Parse(omtSettingsdata[0]);
			
			// Object names in fields 1 and 27 are only looked up when asked; an unmatched name
			// leaves the current reference unchanged.
			if(findPreviousGameObjects)
			{
				GameObject temp												= GameObject.Find(omtSettingsdata[1]);
				
				if (temp!=null)
				{
					omtComponent.trackThis										= temp;
				}
			}
			omtComponent.autoAssigntrackThis					= bool.Parse(omtSettingsdata[2]);
			// The enum cast does not check that the number names a defined value.
			omtComponent.waypointPlottingModes					= (OMT_CS.waypointPlottingModeTypes)int.Parse(omtSettingsdata[3]);
			omtComponent.waypointsIDPrefix						= omtSettingsdata[4];
			omtComponent.waypointIntervalModes					= (OMT_CS.waypointIntervalTypes)int.Parse(omtSettingsdata[5]);
			// float.Parse uses the current culture, so the decimal separator in the file must
			// match it.
			omtComponent.waypointIntervalDistance				= float.Parse(omtSettingsdata[6]);
			omtComponent.waypointIntervalSeconds				= float.Parse(omtSettingsdata[7]);
			omtComponent.maxNumberOfwaypointsGroupPlottingModeRemoval	= (OMT_CS.maxNumberOfwaypointsGroupPlottingModeRemovalTypes)int.Parse(omtSettingsdata[8]);
			omtComponent.maxNumberOfwaypoints					= int.Parse(omtSettingsdata[9]);
			omtComponent.storeRotations							= bool.Parse(omtSettingsdata[10]);
			omtComponent.storeTimeStamp							= bool.Parse(omtSettingsdata[11]);
			omtComponent.showGizmos								= bool.Parse(omtSettingsdata[12]);
			omtComponent.absoluteWaypoint						= bool.Parse(omtSettingsdata[13]);
			omtComponent.absoluteWayPointOffset.x				= float.Parse(omtSettingsdata[14]);
			omtComponent.absoluteWayPointOffset.y				= float.Parse(omtSettingsdata[15]);
			omtComponent.absoluteWayPointOffset.z				= float.Parse(omtSettingsdata[16]);
			omtComponent.offsetWaypointPlottingMethod 			= (OMT_CS.offsetWaypointPlottingMethodSelection)int.Parse(omtSettingsdata[17]);
			omtComponent.offsetManualAmount.x					= float.Parse(omtSettingsdata[18]);
			omtComponent.offsetManualAmount.y					= float.Parse(omtSettingsdata[19]);
			omtComponent.offsetManualAmount.z					= float.Parse(omtSettingsdata[20]);
			omtComponent.offsetMinPosition.x					= float.Parse(omtSettingsdata[21]);
			omtComponent.offsetMinPosition.y					= float.Parse(omtSettingsdata[22]);
			omtComponent.offsetMinPosition.z					= float.Parse(omtSettingsdata[23]);
			omtComponent.offsetMaxPosition.x					= float.Parse(omtSettingsdata[24]);
			omtComponent.offsetMaxPosition.y					= float.Parse(omtSettingsdata[25]);
			omtComponent.offsetMaxPosition.z					= float.Parse(omtSettingsdata[26]);

			if(findPreviousGameObjects)
			{
				GameObject temp												= GameObject.Find(omtSettingsdata[27]);
				
				if (temp!=null)
				{
					omtComponent.offsetWithThisObjectPosition					= temp;
				}
			}
			
			omtComponent.mergeActiveWaypointGroup				= bool.Parse(omtSettingsdata[28]);
			omtComponent.activeWaypointGroupMergeSpeed			= float.Parse(omtSettingsdata[29]);
			omtComponent.adjustMergingSpeedWithMergeRatePercentage = bool.Parse(omtSettingsdata[30]);
			omtComponent.activeMergeRatePercentage				= float.Parse(omtSettingsdata[31]);
			omtComponent.nonActiveWaypointMergeModes			= (OMT_CS.nonActiveWaypointMergeTypes)int.Parse(omtSettingsdata[32]);
			omtComponent.mergeNonActiveWaypointGroups			= bool.Parse(omtSettingsdata[33]);
			omtComponent.nonActiveWaypointGroupMergeSpeed		= float.Parse(omtSettingsdata[34]);
			// Notes come from a single field, so they cannot contain ';'.
			omtComponent.notes									= omtSettingsdata[35];
		}
		yield return null;
	}

	// Load Waypoint Data From File 
	IEnumerator LoadWaypointData()
	{
		string waypointDataLocation = filePath+"/"+fileName;
		if (System.IO.File.Exists(waypointDataLocation) )
		{
			// Cleared so a repeated load does not append to the previous result.
			waypointDataLoaded.Clear();												//clear any waypoint data data generated since
			waypointsContainer = System.IO.File.ReadAllText(filePath+"/"+fileName);			//reads waypoint data from file
			// Text before the first '*' is not a group, so the loop starts at 1.
			waypointsGroup	 = waypointsContainer.Split ("*"[0]);					//splits each group Of Waypoints into Group Arrays
	    
			for(int i = 1; i < waypointsGroup.Length; i++)
			{		
				//initialise new waypoint group information as we find it
				OMT_CS.WayPointsClass waypointGroupSaved		= new OMT_CS.WayPointsClass();
				List<Vector3>  waypointGroupPositionSaved 		= new List<Vector3>();
				List<Quaternion>  waypointGroupRotationSaved 	= new List<Quaternion>();
				List<Vector3>  waypointGroupScaleSaved 			= new List<Vector3>();
				List<float>  waypointGroupTimeStampSaved 		= new List<float>();
	
				// Line 0 is the rest of the '*' line and is skipped; every later line that is not
				// empty must carry all 14 fields or parsing throws.
				waypointdata									= waypointsGroup[i].Split ("\n"[0]);					//splits each group into its waypoint lines
			
				for(int j = 1; j < waypointdata.Length; j++)
				{
					if(waypointdata[j].Trim() == "")
						continue;		//a line break before the next '*' or the end of the file leaves an empty line
					waypointdataElements						= waypointdata[j].Split (";"[0]);						//splits waypoint data into waypointdata array - id, active, total, position x,y,z, rotation x,y,z,w, scale x,y,z, timestamp
					// id, active flag and total are repeated on every line, and the last line's
					// values are kept.
					waypointGroupSaved.id						= waypointdataElements[0];
					// When forcing groups inactive, field 1 is neither read nor checked.
					if(setAllWaypointGroupsAsNonactive == false)
						waypointGroupSaved.activeWaypointGroup	= bool.Parse(waypointdataElements[1]);
					else
						waypointGroupSaved.activeWaypointGroup	= false;
					// Taken from the file, not from the number of lines read.
					waypointGroupSaved.waypointTotal			= int.Parse(waypointdataElements[2]);
					
					waypointGroupPositionSaved.Add(new Vector3	  (float.Parse(waypointdataElements[3]),float.Parse(waypointdataElements[4]),float.Parse(waypointdataElements[5])));										//stores the position data
					waypointGroupRotationSaved.Add(new Quaternion (float.Parse(waypointdataElements[6]),float.Parse(waypointdataElements[7]),float.Parse(waypointdataElements[8]),float.Parse(waypointdataElements[9]))); //stores the rotation data
					waypointGroupScaleSaved.Add(new Vector3       (float.Parse(waypointdataElements[10]),float.Parse(waypointdataElements[11]),float.Parse(waypointdataElements[12])));													//stores the scale data
					waypointGroupTimeStampSaved.Add(float.Parse(waypointdataElements[13]));																																						//stores the timestamp data
				}
				waypointGroupSaved.waypointPosition		= waypointGroupPositionSaved;			//adds all the position data to the current slot they were found in groupwaypoints
				waypointGroupSaved.waypointRotation		= waypointGroupRotationSaved;			//adds all the rotation data to the current slot they were found in groupwaypoints
				waypointGroupSaved.waypointScale		= waypointGroupScaleSaved;			//adds all the scale data to the current slot they were found in groupwaypoints
				waypointGroupSaved.waypointTimeStamp	= waypointGroupTimeStampSaved;			//adds all the time stamp datat to the current slot they were found in groupwaypoints
				waypointDataLoaded.Add(waypointGroupSaved);
			}	

			
			// Reversal happens before allocation: existing [A,B] and loaded [C,D] give [D,C,A,B]
			// with AddToStart.
			if(reverseWaypointGroupOrder)
				waypointDataLoaded.Reverse();
				
			
			if(waypointDataAllocation == WaypointDataAllocationMethods.Replace)
				omtComponent.waypointGroups					= new List<OMT_CS.WayPointsClass>(waypointDataLoaded);	//a copy: the next load clears waypointDataLoaded
				
			if(waypointDataAllocation == WaypointDataAllocationMethods.AddToStart)
				omtComponent.waypointGroups.InsertRange(0,waypointDataLoaded);
				
			if(waypointDataAllocation == WaypointDataAllocationMethods.AddToEnd)
				omtComponent.waypointGroups.AddRange(waypointDataLoaded);
			
			
			
			// Recounted over every group after the merge, not just the loaded ones; groups of 3
			// and 5 waypoints give totals of 8.
			omtComponent.waypointCountActiveTotal = 0;
			omtComponent.waypointCountCurrentTotal = 0;
			omtComponent.waypointTotalSinceStart = 0;
			for(int i = 0; i < omtComponent.waypointGroups.Count; i++)
			{
				if(omtComponent.waypointGroups[i].activeWaypointGroup)
					omtComponent.waypointCountActiveTotal = omtComponent.waypointGroups[i].waypointPosition.Count;
				
				omtComponent.waypointCountCurrentTotal += omtComponent.waypointGroups[i].waypointPosition.Count;
				omtComponent.waypointTotalSinceStart += omtComponent.waypointGroups[i].waypointPosition.Count;
			}
		}
		else
		{
			// Only this loader logs a missing file; the settings loader just skips it.
			Debug.Log ("File not found! - "+waypointDataLocation);
		}
		yield return null;
	}
}
