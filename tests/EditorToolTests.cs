/*
 * Drives the waypoint editor tools through the Player's command script and checks the results.
 * Each test sets fields on the tracker (OMT_CS) and on the save and load components, then fires
 * them with their saveDataNOW or loadDataNow flags. It then checks the dumped tracker fields, the
 * CSV files written into the player's profile folder and the log. Groups builds the shared
 * opening, and every command appended after it runs later in the same play. The last test reads
 * the backyard balloon's transform instead.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class EditorToolTests
    {
        const string Omt = "set WaypointTools OMT_CS ";
        const string Save = "set WaypointTools OMTSaveWaypointData_CSV_CS ";
        const string Load = "set WaypointTools OMTLoadWaypointData_CSV_CS ";

        /// <summary>
        /// Two waypoint groups in the tracker, and the save tool writing to the player's profile.
        /// </summary>
        static string[] Groups(Player player, params string[] then)
        {
            // Each group command gives a name, an active flag and points as x,y,z triples, so A
            // has two points and B one. Both tools get the profile folder, which is where the
            // assertions look for files.
            return new[] { Omt + "waypointGroups A True 1,2,3 4,5,6", Omt + "waypointGroups B False 7,8,9", Omt + "notes saved notes",
                Save + "filePath " + player.Profile, Load + "filePath " + player.Profile }.Concat(then).ToArray();
        }

        [Fact]
        public void SavingWritesTheSettingsBlockAndTheWaypointTable()
        {
            using Player player = Player.Returning();
            // Reversing the group order makes the save write B before A, which the final position
            // check below relies on.
            string screen = player.Play(Groups(player, Save + "reverseWaypointGroupOrder true", Save + "saveDataNOW true", "fields WaypointTools OMT_CS"));
            Assert.Contains("waypointGroups: 2 groups; A active 2: (1.0, 2.0, 3.0) (4.0, 5.0, 6.0); B ", screen);
            string file = File.ReadAllText(Path.Combine(player.Profile, "Waypoint Data.csv"));
            // The settings block ends with the notes and a # marker, and the table header follows
            // after empty lines.
            Assert.Contains(";saved notes;#\n\n\n\n\nWaypoint Group ID;", file);
            // Each point is a row led by its group's id, active flag and point count. Only a
            // group's first row follows a * line, so A's second point (4,5,6) is matched without
            // one.
            Assert.Contains("*\nB;False;1;7;8;9;0;0;0;1;1;1;1;", file);
            Assert.Contains("*\nA;True;2;1;2;3;0;0;0;1;1;1;1;", file);
            Assert.Contains("\nA;True;2;4;5;6;", file);
            Assert.True(file.IndexOf("\nB;") < file.IndexOf("\nA;"));

            // With stopIfFileExists the second save to the same name is refused and logged,
            // leaving the file as before. The date-and-time prefix then gives a new file whose
            // name is matched by the pattern below.
            player.Play(Groups(player, Save + "stopIfFileExists true", Save + "saveDataNOW true", Save + "prefixFileNameWithDateAndTime true", Save + "saveDataNOW true"));
            Assert.Equal(file, File.ReadAllText(Path.Combine(player.Profile, "Waypoint Data.csv")));
            Assert.Contains("File Exists! - ", player.Log());
            Assert.Matches(@"Waypoint Data - \d\d-\d\d-\d{4} - \d\d-\d\d-\d\d\.csv", string.Join(" ", Directory.GetFiles(player.Profile)));
        }

        [Fact]
        public void ASettingsOnlySaveWritesTheSettingsAndAWaypointOnlySaveNoSettings()
        {
            using Player player = Player.Returning();
            // dataToSave picks what is written. Settings only gives a file holding the notes
            // block; waypoints only gives one that starts at the table header.
            player.Play(Groups(player, Save + "fileName settings", Save + "dataToSave OMTSettings", Save + "saveDataNOW true",
                Save + "fileName table", Save + "dataToSave WaypointData", Save + "saveDataNOW true"));
            Assert.Contains(";saved notes;#", File.ReadAllText(Path.Combine(player.Profile, "settings.csv")));
            Assert.StartsWith("Waypoint Group ID;", File.ReadAllText(Path.Combine(player.Profile, "table.csv")));
        }

        [Fact]
        public void LoadingReadsASavedFileBackWithItsGroupsInactiveAndTheTotalsRecounted()
        {
            using Player player = Player.Returning();
            File.WriteAllText(Path.Combine(player.Profile, "hand.csv"), "Waypoint Group ID;*\nD;True;1;1;2;3;0;0;0;1;1;1;1;0;\n*\nE;True;1;7;8;9;0;0;0;1;1;1;1;0;\n");
            // Saves A and B, changes the notes and adds C, then loads the save back, which brings
            // back the saved notes and only A and B. Next it loads a missing file, which must only
            // be logged. Last it loads just the waypoints of hand.csv.
            string screen = player.Play(Groups(player, Save + "saveDataNOW true", Omt + "notes changed", Omt + "waypointGroups C True 0,0,0",
                Load + "fileName Waypoint Data.csv", Load + "loadDataNow true", "fields WaypointTools OMT_CS",
                Load + "fileName missing.csv", Load + "loadDataNow true",
                Load + "fileName hand.csv", Load + "loadMethod Waypoints", Load + "loadDataNow true", "fields WaypointTools OMT_CS"));
            Assert.Contains("waypointGroups: 2 groups; A inactive 2: (1.0, 2.0, 3.0) (4.0, 5.0, 6.0); B inactive 1: (7.0, 8.0, 9.0)", screen);
            Assert.Contains("notes: saved notes", screen);
            // The total is recounted from the loaded groups: A's 2 points plus B's 1 give 3, with
            // C gone.
            Assert.Contains("waypointCountCurrentTotal: 3", screen);
            // Loading only waypoints from the hand-written file leaves just D and E, and both come
            // back inactive though written as True.
            Assert.Contains("waypointGroups: 2 groups; D inactive 1: (1.0, 2.0, 3.0); E inactive 1: (7.0, 8.0, 9.0)\n", screen);
            Assert.Contains("File not found! - " + player.Profile + "/missing.csv", player.Log());
            Assert.DoesNotContain("Exception", player.Log());
        }

        [Fact]
        public void AGroupLoadAddedAfterAReplaceKeepsTheReplacedGroups()
        {
            using Player player = Player.Returning();
            // Waypoint Data.csv holds A and B, and other.csv holds A, B and C. The first load
            // replaces the groups with A and B, and the second adds other.csv's groups reversed at
            // the start.
            string screen = player.Play(Groups(player, Save + "saveDataNOW true", Save + "fileName other", Omt + "waypointGroups C True 0,0,0", Save + "saveDataNOW true",
                Load + "fileName Waypoint Data.csv", Load + "loadDataNow true", Load + "fileName other.csv", Load + "loadMethod Waypoints",
                Load + "waypointDataAllocation AddToStart", Load + "reverseWaypointGroupOrder true", Load + "loadDataNow true", "fields WaypointTools OMT_CS"));
            // Reversed and put first, other.csv's groups read C B A, followed by the A B already
            // loaded. That gives 1+1+2+2+1 = 7 points.
            Assert.Matches("waypointGroups: 5 groups; C [^;]*; B [^;]*; A [^;]*; A [^;]*; B [^;]*\n", screen);
            Assert.Contains("waypointCountCurrentTotal: 7", screen);
        }

        [Fact]
        public void TheBackyardBalloonTurnsAndRisesUntilItsRotateIsCleared()
        {
            using Player player = Player.Returning();
            string screen = player.Play(Player.Start("SinglePlayer_SinglePlayer", "fields Balloon Transform", "wait 2", "fields Balloon Transform",
                "set Balloon rotate rotateActive false", "fields Balloon Transform", "wait 2", "fields Balloon Transform"));
            // Each Transform dump is cut before its localScale line, and the four cuts come from
            // the four field dumps in order.
            string[] transforms = screen.Split("Transform on Balloon:").Skip(1).Select(t => t.Substring(0, t.IndexOf("localScale"))).ToArray();
            Assert.Equal(4, transforms.Length);
            // The dump's second and third lines must change over the first two seconds while the
            // balloon still rotates.
            Assert.NotEqual(transforms[0].Split('\n')[1], transforms[1].Split('\n')[1]);
            Assert.NotEqual(transforms[0].Split('\n')[2], transforms[1].Split('\n')[2]);
            // Once rotateActive is false, two dumps two seconds apart must be identical.
            Assert.Equal(transforms[2], transforms[3]);
        }
    }
}
