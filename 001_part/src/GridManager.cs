/*
 * Keeps a fixed 64-by-68 grid of tiles for a track layout, where each tile records the track
 * pieces on it and the bumper and switch GameObjects spawned for it; world positions map to cells
 * 8 units wide. Pieces enter through AddTrack (also driven by Initialize from the scene) and leave
 * through RemoveTrack. Each call first updates the tile's track list, then runs CheckBumpers to
 * place or drop bumpers at unconnected ends, then CheckSwitches to create, remove, show or hide
 * switches on the sides of the tile that corner pieces use. A switch points LEFT, STRAIGHT or
 * RIGHT, one route per piece ending on that side, and ToggleSwitch cycles it through the routes
 * present. The static flag checkCorrectSwitchDirection is set only by RemoveTrack, so EnableSwitch
 * and DisableSwitch re-point switches only during a removal pass; SaveSwitches copies every switch
 * into SwitchRecorder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




/// <summary>
/// Every member is static, so the grid and the direction flag are shared by all callers; in this
/// class only ResetAllTracks replaces the grid.
/// </summary>
public static class GridManager
{

    /// <summary>
    /// Indexed [gridX, gridY], with 64 columns (maxX - minX + 1) and 68 rows (maxY - minY + 1);
    /// cells stay null until something is placed, and each TileStructure's track, bumper and switch
    /// lists are also created only on first use.
    /// </summary>
    public static TileStructure[,] tiles = new TileStructure[64,68];
	
	
	/// <summary>
	/// Cell bounds before offsetting; subtracting minX or minY turns a cell number into a
	/// zero-based index, e.g. cell -20 becomes index 0 and cell 43 becomes index 63.
	/// </summary>
	private static int minX = -20;
	private static int maxX = 43;
	private static int minY = -34;
	private static int maxY = 33;
    /// <summary>
    /// Used as (bumperOffsetor - 1), so bumpers stand 5 world units from the cell center, just past
    /// the 4-unit half width of a cell.
    /// </summary>
    private static float bumperOffsetor = 6f;
    /// <summary>
    /// True only between RemoveTrack setting it and the end of the CheckSwitches call that follows,
    /// which resets it.
    /// </summary>
    private static bool checkCorrectSwitchDirection = false;

    /// <summary>
    /// Builds the grid from scene objects tagged "NRTrack", rounding each object's x and z to whole
    /// units before AddTrack. Neighbouring pieces end up with the same bumpers whichever is added
    /// first: the later piece removes the earlier one's facing bumper and places none of its own.
    /// </summary>
    public static void Initialize()
    {
        GameObject[] trackObjects = GameObject.FindGameObjectsWithTag("NRTrack");

        for (int i = 0; i < trackObjects.Length; i++)
        {
            if (trackObjects[i] != null)
            {
                // Each accepted name is the TrackType name with an "NR" prefix; the match is
                // exact, so any other name, including one with a "(Clone)" suffix, is skipped
                // here.
                if (trackObjects[i].name == "NRTracksH2")
                {
                    AddTrack("TracksH2", (int)Math.Round(trackObjects[i].transform.position.x), (int)Math.Round(trackObjects[i].transform.position.z));
                }
                else if (trackObjects[i].name == "NRTracksV")
                {
                    AddTrack("TracksV", (int)Math.Round(trackObjects[i].transform.position.x), (int)Math.Round(trackObjects[i].transform.position.z));
                }
                else if (trackObjects[i].name == "NRTracksC1")
                {
                    AddTrack("TracksC1", (int)Math.Round(trackObjects[i].transform.position.x), (int)Math.Round(trackObjects[i].transform.position.z));
                }
                else if (trackObjects[i].name == "NRTracksC2")
                {
                    AddTrack("TracksC2", (int)Math.Round(trackObjects[i].transform.position.x), (int)Math.Round(trackObjects[i].transform.position.z));
                }
                else if (trackObjects[i].name == "NRTracksC3")
                {
                    AddTrack("TracksC3", (int)Math.Round(trackObjects[i].transform.position.x), (int)Math.Round(trackObjects[i].transform.position.z));
                }
                else if (trackObjects[i].name == "NRTracksC4")
                {
                    AddTrack("TracksC4", (int)Math.Round(trackObjects[i].transform.position.x), (int)Math.Round(trackObjects[i].transform.position.z));
                }
            }

        }
    }

    /// <summary>
    /// Strips "(Clone)" so spawned copies parse like the original name; Enum.Parse is
    /// case-sensitive and throws ArgumentException when the rest is not a TrackType name.
    /// </summary>
    private static TrackType GetTrackType(string trackName)
    {
        return (TrackType)Enum.Parse(typeof(TrackType), trackName.Replace("(Clone)", string.Empty));
    }
    /// <summary>
    /// Cell centers sit at 4 plus a multiple of 8. For x = 4, (4 - 4) / 8 = 0, giving index 0 -
    /// (-20) = 20; x = 12 gives 21; x = 8 gives 0.5, which Math.Round rounds to even 0, so index
    /// 20.
    /// </summary>
    public static int getGridPosX(float worldPosX)
    {
        return (int)Math.Round(((worldPosX - 4) / 8)) - minX;
    }
    /// <summary>
    /// Same mapping on world z with minY: z = 4 gives index 34 and z = -268 gives index 0.
    /// </summary>
    public static int getGridPosY(float worldPosZ)
    {
        return (int)Math.Round(((worldPosZ - 4) / 8)) - minY;
    }

    /// <summary>
    /// Valid indices are 0 to 63 for x and 0 to 67 for y inclusive; the lookup helpers below do not
    /// check bounds, so callers test with this first.
    /// </summary>
    public static bool isPosInGrid(int gridPosX, int gridPosY)
    {
        if (gridPosX < 0 || gridPosX > (maxX - minX) || gridPosY < 0 || gridPosY > (maxY - minY))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Repeats the getGridPosX/getGridPosY formula, e.g. x = -164 rounds to cell -21, index -1, so
    /// the result is false.
    /// </summary>
    public static bool isPosInGrid(float worldPosX, float worldPosZ)
    {
        int gridPosX = (int)Math.Round(((worldPosX - 4) / 8)) - minX;
        int gridPosY = (int)Math.Round(((worldPosZ - 4) / 8)) - minY;

        if (gridPosX < 0 || gridPosX > (maxX - minX) || gridPosY < 0 || gridPosY > (maxY - minY))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the list index of the first matching piece, or -1 when the tile, its list or the
    /// piece is missing; callers use it only as a presence test.
    /// </summary>
    private static int getTrackTypeOnTile(TrackType trackType, int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].tracks != null)
        {
            for (int i = 0; i < tiles[gridPosX, gridPosY].tracks.Count; i++)
            {
                if (tiles[gridPosX, gridPosY].tracks[i] == trackType)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// True when the tile holds at least one piece of any type; the indices are not range-checked
    /// here.
    /// </summary>
    public static bool isTrackOnTile(int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].tracks != null && tiles[gridPosX, gridPosY].tracks.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Boolean form of getTrackTypeOnTile that every bumper and switch rule below relies on; a null
    /// tile or list counts as no piece.
    /// </summary>
    public static bool isTrackTypeOnTile(TrackType trackType, int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].tracks != null)
        {
            for (int i = 0; i < tiles[gridPosX, gridPosY].tracks.Count; i++)
            {
                if (tiles[gridPosX, gridPosY].tracks[i] == trackType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first bumper of the given side; AddBumper keeps at most one per side on a tile,
    /// so the first is the only one.
    /// </summary>
    private static BumperStructure getBumperOnTile(BumperTypeEnum bumperType, int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].bumpers != null)
        {
            for (int i = 0; i < tiles[gridPosX, gridPosY].bumpers.Count; i++)
            {
                if (tiles[gridPosX, gridPosY].bumpers[i].bumperType == bumperType)
                {
                    return tiles[gridPosX, gridPosY].bumpers[i];
                }
            }
        }
        return null;
    }

    private static bool isBumperTypeOnTile(BumperTypeEnum bumperType, int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].bumpers != null)
        {
            for (int i = 0; i < tiles[gridPosX, gridPosY].bumpers.Count; i++)
            {
                if (tiles[gridPosX, gridPosY].bumpers[i].bumperType == bumperType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the switch for the given side, or null; AddSwitch keeps at most one switch per side
    /// on a tile.
    /// </summary>
    private static SwitchStructure getSwitchOnTile(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].switches != null)
        {
            for (int i = 0; i < tiles[gridPosX, gridPosY].switches.Count; i++)
            {
                if (tiles[gridPosX, gridPosY].switches[i].switchType == switchType)
                {
                    return tiles[gridPosX, gridPosY].switches[i];
                }
            }
        }
        return null;
    }

    private static bool isSwitchTypeOnTile(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].switches != null)
        {
            for (int i = 0; i < tiles[gridPosX, gridPosY].switches.Count; i++)
            {
                if (tiles[gridPosX, gridPosY].switches[i].switchType == switchType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the earliest added switch still on the tile, whatever its side, or null when there
    /// is none.
    /// </summary>
    private static SwitchStructure findSwitchOnTile(int gridPosX, int gridPosY)
    {
        if (tiles[gridPosX, gridPosY] != null && tiles[gridPosX, gridPosY].switches != null && tiles[gridPosX, gridPosY].switches.Count > 0)
        {
            Debug.Log(tiles[gridPosX, gridPosY].switches.Count);
            return tiles[gridPosX, gridPosY].switches[0];
        }
        return null;
    }

    /// <summary>
    /// Yaw for a switch's route: LEFT turns -90 degrees about Y and RIGHT +90; STRAIGHT, NONE and a
    /// null switch give no rotation.
    /// </summary>
    private static Quaternion getSwitchRotation(SwitchStructure switchStructure)
    {
        if (switchStructure == null)
        {
            return Quaternion.identity;
        }

        Debug.Log(switchStructure.switchDirection);
        switch (switchStructure.switchDirection)
        {
            case SwitchDirectionEnum.LEFT:
                return Quaternion.Euler(0, -90f, 0f);
            case SwitchDirectionEnum.RIGHT:
                return Quaternion.Euler(0f, 90f, 0f);
            default:
                return Quaternion.identity;
        }
    }

    /// <summary>
    /// Takes grid indices, not world coordinates, and uses only the tile's first switch; the
    /// indices are not range-checked.
    /// </summary>
    public static Quaternion getSwitchRotationOnTile(int gridPosX, int gridPosY)
    {
        return getSwitchRotation(findSwitchOnTile(gridPosX, gridPosY));
    }

    /// <summary>
    /// Expects world coordinates of a cell center (4 plus a multiple of 8); there C# integer
    /// division, which truncates toward zero, picks the same cell as getGridPosX, e.g. x = -156
    /// gives -20 - (-20) = 0. Returns true only when the piece is newly recorded.
    /// </summary>
    public static bool AddTrack(string trackName, int trackPosX, int trackPosZ)
    {
        // Track Replacement
        int gridPosX = ((trackPosX - 4) / 8) - minX;
        int gridPosY = ((trackPosZ - 4) / 8) - minY;

        int trackIndex = -1;
        // Parsed before the bounds check, so an unknown name throws even when the position is
        // outside the grid.
        TrackType type = GetTrackType(trackName);

        // Check grid bounds & if track is not same as existing
        if (GridManager.isPosInGrid(gridPosX, gridPosY))
        {
            trackIndex = GridManager.getTrackTypeOnTile(type, gridPosX, gridPosY);
            // A piece type already on the tile is refused with false and nothing is spawned. The
            // piece joins the track list before CheckBumpers and CheckSwitches run, because both
            // read that list to decide what the tile needs.
            if (trackIndex < 0)
            {
                // Create tile if it doesn't exist
                if (tiles[gridPosX, gridPosY] == null)
                {
                    // Cells start null, so the first piece, bumper or switch placed on a cell
                    // creates its TileStructure.
                    tiles[gridPosX, gridPosY] = new TileStructure();
                }

                // Create tile track list if it doesn't exist
                if (tiles[gridPosX, gridPosY].tracks == null)
                {
                    tiles[gridPosX, gridPosY].tracks = new List<TrackType>();
                }

                // Add track to gridtile
                tiles[gridPosX, gridPosY].tracks.Add(type);

                // Check bumpers
                CheckBumpers(type, trackPosX, trackPosZ);

                // Check if switches needs to be added or removed
                CheckSwitches(trackPosX, trackPosZ);
                // By this point bumpers on this tile and its neighbours and the tile's switches
                // reflect the new piece.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirror of AddTrack; returns false without changes when the position is off-grid or that
    /// piece type is not on the tile.
    /// </summary>
    public static bool RemoveTrack(string trackName, int trackPosX, int trackPosZ)
    {
        int gridPosX = ((trackPosX - 4) / 8) - minX;
        int gridPosY = ((trackPosZ - 4) / 8) - minY;

        int trackIndex = -1;
        // As in AddTrack, an unknown name throws before the bounds check.
        TrackType type = GetTrackType(trackName);

        // Check grid bounds & if track is same as existing
        if (GridManager.isPosInGrid(gridPosX, gridPosY))
        {
            // The entry is dropped before CheckBumpers runs with trackRemoved set, so the bumper
            // pass sees only the pieces that remain; List.Remove takes the first equal entry, the
            // only one since AddTrack refuses duplicates.
            trackIndex = GridManager.getTrackTypeOnTile(type, gridPosX, gridPosY);

            // remove track if track exist, remove track
            if (trackIndex >= 0)
            {
                // remove track from grid tile
                tiles[gridPosX, gridPosY].tracks.Remove(type);

                // Check bumpers
                CheckBumpers(type, trackPosX, trackPosZ, true);

                // Select correct switch direction if necessary
                checkCorrectSwitchDirection = true;
                // Setting the flag first makes EnableSwitch and DisableSwitch move any switch that
                // points at the removed piece onto a route that still exists; CheckSwitches clears
                // the flag when done.
                CheckSwitches(trackPosX, trackPosZ);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Swaps in a fresh all-null grid of the same 64-by-68 size; this method itself calls Destroy
    /// on no bumper or switch objects referenced by the old tiles.
    /// </summary>
    public static void ResetAllTracks() {
        tiles = new TileStructure[64, 68];
    }

    /// <summary>
    /// Runs only the placement pass of the bumper rules for the named piece; it does not add the
    /// piece to the tile's track list.
    /// </summary>
    public static void CheckBumpers(string trackName, int worldPosX,int worldPosZ)
    {
        CheckBumpers(GetTrackType(trackName), worldPosX, worldPosZ);
    }

    /// <summary>
    /// Each piece type has ends on two sides: WEST for C1, C3, H2; NORTH for C1, C4, V; EAST for
    /// C2, C4, H2; SOUTH for C2, C3, V. North is gridY + 1, that is +Z in the world, and all four
    /// blocks follow the same rule for their side.
    /// </summary>
    private static void CheckBumpers(TrackType trackType, int trackPosX, int trackPosZ, bool trackRemoved = false)
    {
        int gridPosX = ((trackPosX - 4) / 8) - minX;
        int gridPosY = ((trackPosZ - 4) / 8) - minY;

        if (!trackRemoved)
        {
            // West end of a new piece: if the cell at gridX - 1 holds a piece with an east end,
            // the two connect, so that neighbour's EAST bumper is removed and no bumper goes here;
            // with no such piece, or off the grid, this end gets a WEST bumper. Example: H2 placed
            // left of nothing gets a WEST bumper, and then H2 placed on its west side removes
            // nothing there but gets its own WEST bumper.
            if (trackType == TrackType.TracksC1 || trackType == TrackType.TracksC3 || trackType == TrackType.TracksH2)
            {
                if (isPosInGrid(gridPosX - 1, gridPosY))
                {
                    if (isTrackTypeOnTile(TrackType.TracksH2, gridPosX - 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC2, gridPosX - 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC4, gridPosX - 1, gridPosY))
                    {
                        RemoveBumper(BumperTypeEnum.EAST, gridPosX - 1, gridPosY);
                    }
                    else
                    {
                        AddBumper(BumperTypeEnum.WEST, trackPosX, trackPosZ);
                    }
                }
                else
                {
                    AddBumper(BumperTypeEnum.WEST, trackPosX, trackPosZ);
                }
            }

            // North end: the neighbour is gridY + 1 and connects through a south end (V, C2 or
            // C3), whose SOUTH bumper is then removed.
            if (trackType == TrackType.TracksC1 || trackType == TrackType.TracksC4 || trackType == TrackType.TracksV)
            {
                if (isPosInGrid(gridPosX, gridPosY + 1))
                {
                    if (isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY + 1) || isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY + 1) || isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY + 1))
                    {
                        RemoveBumper(BumperTypeEnum.SOUTH, gridPosX, gridPosY + 1);
                    }
                    else
                    {
                        AddBumper(BumperTypeEnum.NORTH, trackPosX, trackPosZ);
                    }
                }
                else
                {
                    AddBumper(BumperTypeEnum.NORTH, trackPosX, trackPosZ);
                }
            }

            // East end: the neighbour is gridX + 1 and connects through a west end (H2, C1 or C3).
            if (trackType == TrackType.TracksC2 || trackType == TrackType.TracksC4 || trackType == TrackType.TracksH2)
            {
                if (isPosInGrid(gridPosX + 1, gridPosY))
                {
                    if (isTrackTypeOnTile(TrackType.TracksH2, gridPosX + 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC1, gridPosX + 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC3, gridPosX + 1, gridPosY))
                    {
                        RemoveBumper(BumperTypeEnum.WEST, gridPosX + 1, gridPosY);
                    }
                    else
                    {
                        AddBumper(BumperTypeEnum.EAST, trackPosX, trackPosZ);
                    }
                }
                else
                {
                    AddBumper(BumperTypeEnum.EAST, trackPosX, trackPosZ);
                }
            }


            // South end: the neighbour is gridY - 1 and connects through a north end (V, C1 or
            // C4).
            if (trackType == TrackType.TracksC2 || trackType == TrackType.TracksC3 || trackType == TrackType.TracksV)
            {
                if (isPosInGrid(gridPosX, gridPosY - 1))
                {
                    if (isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY - 1) || isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY - 1) || isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY - 1))
                    {
                        RemoveBumper(BumperTypeEnum.NORTH, gridPosX, gridPosY - 1);
                    }
                    else
                    {
                        AddBumper(BumperTypeEnum.SOUTH, trackPosX, trackPosZ);
                    }
                }
                else
                {
                    AddBumper(BumperTypeEnum.SOUTH, trackPosX, trackPosZ);
                }
            }
        }
        else
        {
            // Removal pass: a side is reworked only when no remaining piece on this tile still
            // ends there; e.g. removing H2 from a tile that keeps C1 leaves the west side alone.
            // Otherwise a connected west neighbour gets an EAST bumper, since its track now ends,
            // and this tile's WEST bumper is removed.
            if (trackType == TrackType.TracksC1 || trackType == TrackType.TracksC3 || trackType == TrackType.TracksH2)
            {
                //if track not exist on position anymore
                if (!isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY))
                {
                    //check tile next to it
                    if (isPosInGrid(gridPosX - 1, gridPosY))
                    {
                        if (isTrackTypeOnTile(TrackType.TracksH2, gridPosX - 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC2, gridPosX - 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC4, gridPosX - 1, gridPosY))
                        {
                            // AddBumper takes world coordinates, so trackPosX - 8 is the center of
                            // the west neighbour; the in-grid check above covers that cell.
                            AddBumper(BumperTypeEnum.EAST, trackPosX - 8, trackPosZ);
                        }
                    }
                    RemoveBumper(BumperTypeEnum.WEST, gridPosX, gridPosY);
                }
            }

            // Same removal rule for the north side, handing the neighbour at gridY + 1 a SOUTH
            // bumper at trackPosZ + 8.
            if (trackType == TrackType.TracksC1 || trackType == TrackType.TracksC4 || trackType == TrackType.TracksV)
            {
                //if track not exist on position anymore
                if (!isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY))
                {
                    //check tile next to it
                    if (isPosInGrid(gridPosX, gridPosY + 1))
                    {
                        if (isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY + 1) || isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY + 1) || isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY + 1))
                        {
                            AddBumper(BumperTypeEnum.SOUTH, trackPosX, trackPosZ + 8);
                        }
                    }
                    RemoveBumper(BumperTypeEnum.NORTH, gridPosX, gridPosY);
                }
            }

            // Same removal rule for the east side, handing the neighbour at gridX + 1 a WEST
            // bumper at trackPosX + 8.
            if (trackType == TrackType.TracksC2 || trackType == TrackType.TracksC4 || trackType == TrackType.TracksH2)
            {
                //if track not exist on position anymore
                if (!isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY))
                {
                    //check tile next to it
                    if (isPosInGrid(gridPosX + 1, gridPosY))
                    {
                        if (isTrackTypeOnTile(TrackType.TracksH2, gridPosX + 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC1, gridPosX + 1, gridPosY) || isTrackTypeOnTile(TrackType.TracksC3, gridPosX + 1, gridPosY))
                        {
                            AddBumper(BumperTypeEnum.WEST, trackPosX + 8, trackPosZ);
                        }
                    }
                    RemoveBumper(BumperTypeEnum.EAST, gridPosX, gridPosY);
                }
            }


            // Same removal rule for the south side, handing the neighbour at gridY - 1 a NORTH
            // bumper at trackPosZ - 8.
            if (trackType == TrackType.TracksC2 || trackType == TrackType.TracksC3 || trackType == TrackType.TracksV)
            {
                //if track not exist on position anymore
                if (!isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY)
                    && !isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY))
                {
                    //check tile next to it
                    if (isPosInGrid(gridPosX, gridPosY - 1))
                    {
                        if (isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY - 1) || isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY - 1) || isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY - 1))
                        {
                            AddBumper(BumperTypeEnum.NORTH, trackPosX, trackPosZ - 8);
                        }
                    }
                    RemoveBumper(BumperTypeEnum.SOUTH, gridPosX, gridPosY);
                }
            }
        }
    }

    /// <summary>
    /// Takes the world center of the cell, unlike RemoveBumper which takes grid indices, and does
    /// not range-check the cell; callers make sure it is on the grid. A second bumper for the same
    /// side of the same tile is never created, so repeated checks are harmless.
    /// </summary>
    private static void AddBumper(BumperTypeEnum bumperType, int trackPosX, int trackPosZ)
    {
        int gridPosX = ((trackPosX - 4) / 8) - minX;
        int gridPosY = ((trackPosZ - 4) / 8) - minY;

        BumperStructure bumperStructure = getBumperOnTile(bumperType, gridPosX, gridPosY);
        if (bumperStructure == null)
        {
            // Create tile if it doesn't exist
            if (tiles[gridPosX, gridPosY] == null)
            {
                tiles[gridPosX, gridPosY] = new TileStructure();
            }

            // Create tile bumper list if it doesn't exist
            if (tiles[gridPosX, gridPosY].bumpers == null)
            {
                tiles[gridPosX, gridPosY].bumpers = new List<BumperStructure>();
            }

            bumperStructure = new BumperStructure();
            bumperStructure.bumperType = bumperType;
            Vector3 position;
            // Resources.Load reads the "Bumper" asset from a Resources folder; each new bumper is
            // a fresh instance of it.
            UnityEngine.Object obj = Resources.Load("Bumper");
            // Placed 5 units toward the named side at height 0, turned to face it: WEST unrotated,
            // EAST 180, NORTH 90, SOUTH 270 degrees about Y. Example: a WEST bumper for a piece at
            // x = 4 stands at x = -1.
            switch (bumperType)
            {
                case BumperTypeEnum.WEST:
                    position = new Vector3((trackPosX - (bumperOffsetor - 1)), 0f, trackPosZ);
                    bumperStructure.bumperObject = UnityEngine.Object.Instantiate(obj, position, Quaternion.identity) as GameObject;
                    break;
                case BumperTypeEnum.EAST:
                    position = new Vector3((trackPosX + (bumperOffsetor - 1)), 0f, trackPosZ);
                    bumperStructure.bumperObject = UnityEngine.Object.Instantiate(obj, position, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
                    break;
                case BumperTypeEnum.NORTH:
                    position = new Vector3(trackPosX, 0f, trackPosZ + (bumperOffsetor - 1));
                    bumperStructure.bumperObject = UnityEngine.Object.Instantiate(obj, position, Quaternion.Euler(0f, 90f, 0f)) as GameObject;
                    break;
                case BumperTypeEnum.SOUTH:
                    position = new Vector3(trackPosX, 0f, trackPosZ - (bumperOffsetor - 1));
                    bumperStructure.bumperObject = UnityEngine.Object.Instantiate(obj, position, Quaternion.Euler(0f, 270f, 0f)) as GameObject;
                    break;
            }

            // Recorded on the tile so RemoveBumper and the duplicate check can find it later.
            tiles[gridPosX, gridPosY].bumpers.Add(bumperStructure);
        }
    }

    /// <summary>
    /// Destroys the scene object and forgets the entry; does nothing when that side has no bumper.
    /// </summary>
    private static void RemoveBumper(BumperTypeEnum bumperType, int gridPosX, int gridPosY)
    {
        BumperStructure bumperStructure = getBumperOnTile(bumperType, gridPosX, gridPosY);
        if (bumperStructure != null)
        {
            UnityEngine.Object.Destroy(bumperStructure.bumperObject);
            tiles[gridPosX, gridPosY].bumpers.Remove(bumperStructure);
        }
    }


    /// <summary>
    /// Switches sit on the sides of a tile where corner pieces (C1 to C4) end, each corner creating
    /// one on both of its sides; straight pieces alone never create one. A side keeps its switch
    /// while any corner still uses it, and a switch is shown only when two or more pieces end on
    /// that side, so a train there has a choice.
    /// </summary>
    private static void CheckSwitches(int trackPosX, int trackPosZ)
    {
        int gridPosX = ((trackPosX - 4) / 8) - minX;
        int gridPosY = ((trackPosZ - 4) / 8) - minY;

        // Read once; the locals are nulled as switches are removed so the later blocks treat them
        // as gone, but they are not refreshed after AddSwitch.
        SwitchStructure switchWest = getSwitchOnTile(SwitchTypeEnum.WEST, gridPosX, gridPosY);
        SwitchStructure switchEast = getSwitchOnTile(SwitchTypeEnum.EAST, gridPosX, gridPosY);
        SwitchStructure switchNorth = getSwitchOnTile(SwitchTypeEnum.NORTH, gridPosX, gridPosY);
        SwitchStructure switchSouth = getSwitchOnTile(SwitchTypeEnum.SOUTH, gridPosX, gridPosY);

        bool isTrackC1 = isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY);
        bool isTrackC2 = isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY);
        bool isTrackC3 = isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY);
        bool isTrackC4 = isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY);
        bool isTrackH2 = isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY);
        bool isTrackV = isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY);

        // Remove switches if tiles have no tracks
        if (!isTrackC1 && !isTrackC2 && !isTrackC3 && !isTrackC4)
        {
            if (switchWest != null)
            {
                RemoveSwitch(SwitchTypeEnum.WEST, gridPosX, gridPosY);
                switchWest = null;
            }
            if (switchEast != null)
            {
                RemoveSwitch(SwitchTypeEnum.EAST, gridPosX, gridPosY);
                switchEast = null;
            }
            if (switchNorth != null)
            {
                RemoveSwitch(SwitchTypeEnum.NORTH, gridPosX, gridPosY);
                switchNorth = null;
            }
            if (switchSouth != null)
            {
                RemoveSwitch(SwitchTypeEnum.SOUTH, gridPosX, gridPosY);
                switchSouth = null;
            }
        }


        // C1 ends west and north: its route is LEFT on the west switch and RIGHT on the north
        // switch, which is the direction a newly created switch starts with.
        if (isTrackC1)
        {
            if (switchWest == null)
            {
                AddSwitch(SwitchTypeEnum.WEST, trackPosX, trackPosZ, SwitchDirectionEnum.LEFT);
            }
            if (switchNorth == null)
            {
                AddSwitch(SwitchTypeEnum.NORTH, trackPosX, trackPosZ, SwitchDirectionEnum.RIGHT);
            }
        }
        else
        {
            //Check if switch already exist
            if (switchWest != null && !isTrackC3)
            {
                RemoveSwitch(SwitchTypeEnum.WEST, gridPosX, gridPosY);
                switchWest = null;
            }
            if (switchNorth != null && !isTrackC4)
            {
                RemoveSwitch(SwitchTypeEnum.NORTH, gridPosX, gridPosY);
                switchNorth = null;
            }
        }

        // C3 is RIGHT on the west switch and LEFT on the south switch. If C1 created the west
        // switch earlier in this pass, the local is still null, but AddSwitch finds the existing
        // switch and returns, so C1's LEFT stands.
        if (isTrackC3)
        {
            if (switchWest == null)
            {
                AddSwitch(SwitchTypeEnum.WEST, trackPosX, trackPosZ, SwitchDirectionEnum.RIGHT);
            }
            if (switchSouth == null)
            {
                AddSwitch(SwitchTypeEnum.SOUTH, trackPosX, trackPosZ, SwitchDirectionEnum.LEFT);
            }
        }
        else
        {
            // Without C3, the south switch survives only if C2 uses it; the west side was already
            // settled by the C1 block.
            if (switchSouth != null && !isTrackC2)
            {
                RemoveSwitch(SwitchTypeEnum.SOUTH, gridPosX, gridPosY);
                switchSouth = null;
            }
        }

        // C2 is LEFT on the east switch and RIGHT on the south switch.
        if (isTrackC2)
        {
            if (switchEast == null)
            {
                AddSwitch(SwitchTypeEnum.EAST, trackPosX, trackPosZ, SwitchDirectionEnum.LEFT);
            }
            if (switchSouth == null)
            {
                AddSwitch(SwitchTypeEnum.SOUTH, trackPosX, trackPosZ, SwitchDirectionEnum.RIGHT);
            }
        }
        else
        {
            // Without C2, the east switch survives only if C4 uses it.
            if (switchEast != null && !isTrackC4)
            {
                RemoveSwitch(SwitchTypeEnum.EAST, gridPosX, gridPosY);
                switchEast = null;
            }
        }

        // C4 is RIGHT on the east switch and LEFT on the north switch; its sides are already
        // cleared by the C1 and C2 blocks when unused, so no removal branch is needed.
        if (isTrackC4)
        {
            if (switchEast == null)
            {
                AddSwitch(SwitchTypeEnum.EAST, trackPosX, trackPosZ, SwitchDirectionEnum.RIGHT);
            }
            if (switchNorth == null)
            {
                AddSwitch(SwitchTypeEnum.NORTH, trackPosX, trackPosZ, SwitchDirectionEnum.LEFT);
            }
        }

        // Each side has three possible pieces, and any two of them present means a real choice.
        // Example: a tile with C1 and H2 gets west and north switches; west has two pieces and is
        // shown, north has only C1 and is hidden.
        if ((isTrackC1 && isTrackC3) || (isTrackC1 && isTrackH2) || (isTrackC3 && isTrackH2))
        {
            EnableSwitch(SwitchTypeEnum.WEST, gridPosX, gridPosY);
        }
        else
        {
            // A switch created earlier in this pass still has a null local here, but AddSwitch
            // already hid it.
            if (switchWest != null)
            {
                DisableSwitch(SwitchTypeEnum.WEST, gridPosX, gridPosY);
            }
        }

        // South side: C2, C3 and V.
        if ((isTrackC2 && isTrackC3) || (isTrackC2 && isTrackV) || (isTrackC3 && isTrackV))
        {
            EnableSwitch(SwitchTypeEnum.SOUTH, gridPosX, gridPosY);
        }
        else
        {
            if (switchSouth != null)
            {
                DisableSwitch(SwitchTypeEnum.SOUTH, gridPosX, gridPosY);
            }
        }

        // East side: C2, C4 and H2.
        if ((isTrackC2 && isTrackC4) || (isTrackC2 && isTrackH2) || (isTrackC4 && isTrackH2))
        {
            EnableSwitch(SwitchTypeEnum.EAST, gridPosX, gridPosY);
        }
        else
        {
            if (switchEast != null)
            {
                DisableSwitch(SwitchTypeEnum.EAST, gridPosX, gridPosY);
            }
        }

        // North side: C1, C4 and V.
        if ((isTrackC1 && isTrackC4) || (isTrackC1 && isTrackV) || (isTrackC4 && isTrackV))
        {
            EnableSwitch(SwitchTypeEnum.NORTH, gridPosX, gridPosY);
        }
        else
        {
            if (switchNorth != null)
            {
                DisableSwitch(SwitchTypeEnum.NORTH, gridPosX, gridPosY);
            }
        }

        // Cleared at the end of every pass, so the correction requested by RemoveTrack never
        // spills into later add or toggle calls.
        checkCorrectSwitchDirection = false;
    }

    /// <summary>
    /// Takes the world center of the cell and does nothing if the tile already has a switch on that
    /// side, which is what lets several corners share one switch without duplicates.
    /// </summary>
    private static void AddSwitch(SwitchTypeEnum switchType, int trackPosX, int trackPosZ, SwitchDirectionEnum direction)
    {
        int gridPosX = ((trackPosX - 4) / 8) - minX;
        int gridPosY = ((trackPosZ - 4) / 8) - minY;
        Vector3 position;
        Quaternion rotation;

        SwitchStructure switchStructure = getSwitchOnTile(switchType, gridPosX, gridPosY);
        if (switchStructure != null)
        {
            return;
        }

        // Create tile if it doesn't exist
        if (tiles[gridPosX, gridPosY] == null)
        {
            tiles[gridPosX, gridPosY] = new TileStructure();
        }

        // Create tile switch list if it doesn't exist
        if (tiles[gridPosX, gridPosY].switches == null)
        {
            tiles[gridPosX, gridPosY].switches = new List<SwitchStructure>();
        }

        switchStructure = new SwitchStructure();
        switchStructure.switchType = switchType;
        switchStructure.switchDirection = direction;
        UnityEngine.Object obj = Resources.Load("Switch");
        // Placed 2.2 units from the center toward its side, at height 0.5, turned per side: WEST
        // 180, EAST unrotated, NORTH 270, SOUTH 90 degrees about Y.
        switch (switchType)
        {
            case SwitchTypeEnum.WEST:
                position = new Vector3((trackPosX - 2.2f), 0.5f, (trackPosZ));
                rotation = Quaternion.Euler(0f, 180f, 0f);
                break;
            case SwitchTypeEnum.EAST:
                position = new Vector3((trackPosX + 2.2f), 0.5f, (trackPosZ));
                rotation = Quaternion.identity;
                break;
            case SwitchTypeEnum.NORTH:
                position = new Vector3((trackPosX), 0.5f, (trackPosZ + 2.2f));
                rotation = Quaternion.Euler(0f, 270f, 0f);
                break;
            case SwitchTypeEnum.SOUTH:
                position = new Vector3((trackPosX), 0.5f, (trackPosZ - 2.2f));
                rotation = Quaternion.Euler(0f, 90f, 0f);
                break;
            // Any side other than the four leaves without creating an object, though the tile and
            // its switch list may already exist.
            default:
                return;
        }

        switchStructure.switchObject = UnityEngine.Object.Instantiate(obj, position, rotation) as GameObject;
        // Must be listed on the tile before ToggleSwitch and DisableSwitch, because both look the
        // switch up by side.
        tiles[gridPosX, gridPosY].switches.Add(switchStructure);

        // Enable correct strainght track on new switch
        ToggleSwitch(switchType, gridPosX, gridPosY, direction);
        // ToggleSwitch with a forced direction stores the starting route and activates its mesh;
        // DisableSwitch then turns off every route renderer, so a new switch starts hidden until
        // CheckSwitches decides to enable it.
        DisableSwitch(switchType, gridPosX, gridPosY);
    }

    /// <summary>
    /// Takes grid indices; destroys the switch object and drops its entry, or does nothing when
    /// that side has none.
    /// </summary>
    private static void RemoveSwitch(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        SwitchStructure switchStructure = getSwitchOnTile(switchType, gridPosX, gridPosY);
        if (switchStructure != null)
        {
            UnityEngine.Object.Destroy(switchStructure.switchObject);
            tiles[gridPosX, gridPosY].switches.Remove(switchStructure);
        }
    }

    /// <summary>
    /// Shows the mesh of the current route and deactivates the other two. Returns quietly when the
    /// side has no switch or the switch has no object.
    /// </summary>
    private static void EnableSwitch(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        SwitchStructure switchStructure = getSwitchOnTile(switchType, gridPosX, gridPosY);

        if (switchStructure == null)
        {
            return;
        }

        if (switchStructure.switchObject == null)
        {
            return;
        }

        // The correction runs before the meshes are set, so what is shown reflects the direction
        // after any re-pointing.
        if (checkCorrectSwitchDirection)
        {
            SelectCorrectSwitchDirection(switchType, gridPosX, gridPosY);
        }

        // Activate only current switch direction amsh
        Transform[] trans = switchStructure.switchObject.GetComponentsInChildren<Transform>(true);

        // Route meshes by child name: LEFT is "Empty_Mesh", RIGHT "Empty_Mesh_1", STRAIGHT
        // "Empty_Mesh_2"; a direction of NONE matches no case and changes nothing.
        switch (switchStructure.switchDirection)
        {
            case SwitchDirectionEnum.LEFT:
                foreach (Transform t in trans)
                {
                    // Unity's bool conversion is false for destroyed objects, so a child destroyed
                    // during iteration is skipped.
                    if (t && t.gameObject)
                    {
                        switch (t.name)
                        {
                            case "Empty_Mesh":
                                t.gameObject.SetActive(true);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = true;
                                }
                                break;
                            case "Empty_Mesh_1":
                            case "Empty_Mesh_2":
                                t.gameObject.SetActive(false);
                                break;
                        }
                    }
                }
                break;

            case SwitchDirectionEnum.RIGHT:
                foreach (Transform t in trans)
                {
                    if (t && t.gameObject)
                    {
                        switch (t.name)
                        {
                            case "Empty_Mesh_1":
                                t.gameObject.SetActive(true);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = true;
                                }
                                break;
                            case "Empty_Mesh":
                            case "Empty_Mesh_2":
                                t.gameObject.SetActive(false);
                                break;
                        }
                    }
                }
                break;

            case SwitchDirectionEnum.STRAIGHT:
                foreach (Transform t in trans)
                {
                    if (t && t.gameObject)
                    {
                        switch (t.name)
                        {
                            case "Empty_Mesh_2":
                                t.gameObject.SetActive(true);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = true;
                                }
                                break;
                            case "Empty_Mesh_1":
                            case "Empty_Mesh":
                                t.gameObject.SetActive(false);
                                break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hides all three route meshes by turning off their renderers while leaving their active flags
    /// as they are, so EnableSwitch or ToggleSwitch can show the right one again. Returns quietly
    /// when the side has no switch or object.
    /// </summary>
    private static void DisableSwitch(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        SwitchStructure switchStructure = getSwitchOnTile(switchType, gridPosX, gridPosY);

        if (switchStructure == null)
        {
            return;
        }

        if (switchStructure.switchObject == null)
        {
            return;
        }

        // Same correction as in EnableSwitch, applied during a removal pass even to switches about
        // to be hidden, so their stored direction points at an existing piece.
        if (checkCorrectSwitchDirection)
        {
            SelectCorrectSwitchDirection(switchType, gridPosX, gridPosY);
        }

        // Deactivate all straight tracks / meshes
        Transform[] trans = switchStructure.switchObject.GetComponentsInChildren<Transform>(true);

        foreach (Transform t in trans)
        {
            if (t && t.gameObject)
            {
                switch (t.name)
                {
                    case "Empty_Mesh":
                    case "Empty_Mesh_1":
                    case "Empty_Mesh_2":
                        if (t.gameObject.GetComponent<Renderer>())
                        {
                            t.gameObject.GetComponent<Renderer>().enabled = false;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Public entry for switching a route; takes grid indices and ignores positions off the grid or
    /// sides without a switch. With no forced direction it advances LEFT to STRAIGHT to RIGHT to
    /// LEFT, skipping routes whose piece is missing; a forced direction is applied as given.
    /// </summary>
    public static void ToggleSwitch(SwitchTypeEnum switchType, int gridPosX, int gridPosY, SwitchDirectionEnum forceDirection = SwitchDirectionEnum.NONE)
    {
        if (!isPosInGrid(gridPosX, gridPosY))
        {
            return;
        }

        // Get switch in grid
        SwitchStructure switchStructure = getSwitchOnTile(switchType, gridPosX, gridPosY);

        if (switchStructure == null)
        {
            return;
        }

        if (switchStructure.switchObject == null)
        {
            return;
        }

        // Get track object
        Transform[] trans = switchStructure.switchObject.GetComponentsInChildren<Transform>(true);

        // Check track / corner positioning on said grid
        bool isTrackC1 = isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY);
        bool isTrackC2 = isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY);
        bool isTrackC3 = isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY);
        bool isTrackC4 = isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY);
        bool isTrackH2 = isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY);
        bool isTrackV = isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY);

        bool isJunction = false;

        if (forceDirection == SwitchDirectionEnum.NONE)
        {

            switch (switchType)
            {
                // Example: a west switch with only C1 and C3 and direction LEFT finds no H2 and
                // moves to RIGHT; the next toggle, from RIGHT, finds C1 and returns to LEFT.
                case SwitchTypeEnum.WEST:
                    switch (switchStructure.switchDirection)
                    {
                        case SwitchDirectionEnum.LEFT:
                            if (isTrackH2)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            else if (isTrackC3)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            break;
                        case SwitchDirectionEnum.STRAIGHT:
                            if (isTrackC3)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            else if (isTrackC1)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            break;
                        case SwitchDirectionEnum.RIGHT:
                            if (isTrackC1)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            else if (isTrackH2)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            break;
                    }
                    break;

                case SwitchTypeEnum.EAST:
                    switch (switchStructure.switchDirection)
                    {
                        case SwitchDirectionEnum.LEFT:
                            if (isTrackH2)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            else if (isTrackC4)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            break;
                        case SwitchDirectionEnum.STRAIGHT:
                            if (isTrackC4)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            else if (isTrackC2)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            break;
                        case SwitchDirectionEnum.RIGHT:
                            if (isTrackC2)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            else if (isTrackH2)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            break;
                    }
                    break;
                case SwitchTypeEnum.NORTH:
                    switch (switchStructure.switchDirection)
                    {
                        case SwitchDirectionEnum.LEFT:
                            if (isTrackV)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            else if (isTrackC1)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            break;
                        case SwitchDirectionEnum.STRAIGHT:
                            if (isTrackC1)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            else if (isTrackC4)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            break;
                        case SwitchDirectionEnum.RIGHT:
                            if (isTrackC4)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            else if (isTrackV)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            break;
                    }
                    break;

                case SwitchTypeEnum.SOUTH:
                    switch (switchStructure.switchDirection)
                    {
                        case SwitchDirectionEnum.LEFT:
                            if (isTrackV)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            else if (isTrackC2)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            break;
                        case SwitchDirectionEnum.STRAIGHT:
                            if (isTrackC2)
                            {
                                forceDirection = SwitchDirectionEnum.RIGHT;
                            }
                            else if (isTrackC3)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            break;
                        case SwitchDirectionEnum.RIGHT:
                            if (isTrackC3)
                            {
                                forceDirection = SwitchDirectionEnum.LEFT;
                            }
                            else if (isTrackV)
                            {
                                forceDirection = SwitchDirectionEnum.STRAIGHT;
                            }
                            break;
                    }
                    break;
            }
            // A side with a single route keeps it.
            if (forceDirection == SwitchDirectionEnum.NONE) forceDirection = switchStructure.switchDirection;
        }

        // The new direction is stored before any mesh work, so SaveSwitches and later toggles see
        // it even if the switch object has no matching children.
        switchStructure.switchDirection = forceDirection;


        // isJunction is true when at least one route other than the chosen one exists on this
        // side; only then is the chosen mesh's renderer turned on, so a side with one route shows
        // nothing.
        switch (switchStructure.switchType)
        {
            case SwitchTypeEnum.WEST:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        if (isTrackH2 || isTrackC3)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (isTrackC1 || isTrackC3)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (isTrackH2 || isTrackC1)
                        {
                            isJunction = true;
                        }
                        break;
                }
                break;

            case SwitchTypeEnum.EAST:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        if (isTrackH2 || isTrackC4)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (isTrackC2 || isTrackC4)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (isTrackH2 || isTrackC2)
                        {
                            isJunction = true;
                        }
                        break;
                }
                break;
            case SwitchTypeEnum.NORTH:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        if (isTrackV || isTrackC1)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (isTrackC4 || isTrackC1)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (isTrackV || isTrackC4)
                        {
                            isJunction = true;
                        }
                        break;
                }
                break;

            case SwitchTypeEnum.SOUTH:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        if (isTrackV || isTrackC2)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (isTrackC3 || isTrackC2)
                        {
                            isJunction = true;
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (isTrackV || isTrackC3)
                        {
                            isJunction = true;
                        }
                        break;
                }
                break;
        }

        // The chosen route's mesh is activated, with its renderer following isJunction, and the
        // other two are deactivated with their renderers off.
        switch (switchStructure.switchDirection)
        {
            case SwitchDirectionEnum.LEFT:
                foreach (Transform t in trans)
                {
                    if (t && t.gameObject)
                    {
                        switch (t.name)
                        {
                            case "Empty_Mesh":
                                t.gameObject.SetActive(true);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = isJunction;
                                }
                                break;
                            case "Empty_Mesh_1":
                            case "Empty_Mesh_2":
                                t.gameObject.SetActive(false);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = false;
                                }
                                break;
                        }
                    }
                }
                break;

            case SwitchDirectionEnum.RIGHT:
                foreach (Transform t in trans)
                {
                    if (t && t.gameObject)
                    {
                        switch (t.name)
                        {
                            case "Empty_Mesh_1":
                                t.gameObject.SetActive(true);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = isJunction;
                                }
                                break;
                            case "Empty_Mesh":
                            case "Empty_Mesh_2":
                                t.gameObject.SetActive(false);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = false;
                                }
                                break;
                        }
                    }
                }
                break;

            case SwitchDirectionEnum.STRAIGHT:
                foreach (Transform t in trans)
                {
                    if (t && t.gameObject)
                    {
                        switch (t.name)
                        {
                            case "Empty_Mesh_2":
                                t.gameObject.SetActive(true);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = isJunction;
                                }
                                break;
                            case "Empty_Mesh_1":
                            case "Empty_Mesh":
                                t.gameObject.SetActive(false);
                                if (t.gameObject.GetComponent<Renderer>())
                                {
                                    t.gameObject.GetComponent<Renderer>().enabled = false;
                                }
                                break;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Called from EnableSwitch and DisableSwitch, which have already confirmed the switch exists.
    /// It acts only when the piece behind the current route is gone, forcing the next route that
    /// still exists in the same order as ToggleSwitch; if none is left, the direction stays.
    /// </summary>
    private static void SelectCorrectSwitchDirection(SwitchTypeEnum switchType, int gridPosX, int gridPosY)
    {
        // Get switch data
        SwitchStructure switchStructure = getSwitchOnTile(switchType, gridPosX, gridPosY);

        // Check track / corner positioning on said grid
        bool isTrackC1 = isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY);
        bool isTrackC2 = isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY);
        bool isTrackC3 = isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY);
        bool isTrackC4 = isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY);
        bool isTrackH2 = isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY);
        bool isTrackV = isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY);

        switch (switchType)
        {
            case SwitchTypeEnum.WEST:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        // Example: a west switch on LEFT whose C1 was removed goes to STRAIGHT
                        // when H2 remains, else to RIGHT when C3 remains.
                        if (!isTrackC1)
                        {
                            if (isTrackH2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                            else if (isTrackC3)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (!isTrackH2)
                        {
                            if (isTrackC3)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                            else if (isTrackC1)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (!isTrackC3)
                        {
                            if (isTrackC1)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                            else if (isTrackH2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                        }
                        break;
                }
                break;

            case SwitchTypeEnum.EAST:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        if (!isTrackC2)
                        {
                            if (isTrackH2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                            else if (isTrackC4)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (!isTrackH2)
                        {
                            if (isTrackC4)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                            else if (isTrackC2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (!isTrackC4)
                        {
                            if (isTrackC2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                            else if (isTrackH2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                        }
                        break;
                }
                break;
            case SwitchTypeEnum.NORTH:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        // North LEFT is C4's route, so only the absence of C4 triggers a change
                        // here.
                        if (!isTrackC4)
                        {
                            if (isTrackV)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                            else if (isTrackC1)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (!isTrackV)
                        {
                            if (isTrackC1)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                            else if (isTrackC4)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (!isTrackC1)
                        {
                            if (isTrackC4)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                            else if (isTrackV)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                        }
                        break;
                }
                break;

            case SwitchTypeEnum.SOUTH:
                switch (switchStructure.switchDirection)
                {
                    case SwitchDirectionEnum.LEFT:
                        // South LEFT is C3's route; V comes next, then C2.
                        if (!isTrackC3)
                        {
                            if (isTrackV)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                            else if (isTrackC2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.STRAIGHT:
                        if (!isTrackV)
                        {
                            if (isTrackC2)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.RIGHT);
                            }
                            else if (isTrackC3)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                        }
                        break;
                    case SwitchDirectionEnum.RIGHT:
                        if (!isTrackC2)
                        {
                            if (isTrackC3)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.LEFT);
                            }
                            else if (isTrackV)
                            {
                                ToggleSwitch(switchType, gridPosX, gridPosY, SwitchDirectionEnum.STRAIGHT);
                            }
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the recorder, then walks every in-grid tile column by column and records each switch
    /// with its side, grid indices (not world coordinates) and current direction before asking the
    /// recorder to save.
    /// </summary>
    public static void SaveSwitches()
    {
        SwitchRecorder.ResetAllSwitches();
        for (int i = 0; i <= (maxX - minX); i++)
        {
            for (int j = 0; j <= (maxY - minY); j++)
            {
                if (tiles[i, j] != null && tiles[i, j].switches != null)
                {
                    for (int k = 0; k < tiles[i, j].switches.Count; k++)
                    {
                        SwitchRecorder.AddSwitch(tiles[i, j].switches[k].switchType, i, j, tiles[i, j].switches[k].switchDirection);
                    }

                }
            }
        }

        SwitchRecorder.SaveSwitches();
    }
    /// <summary>
    /// Uses the rounding conversion, so float positions near a cell center land in that cell; for
    /// each end of the named piece, CheckRemoveBumper drops that side's bumper unless another piece
    /// on the tile also ends there.
    /// </summary>
    public static void DeleteConnectingBumpers(string trackName, float posX, float posZ)
    {
        TrackType trackType = GetTrackType(trackName);

        int gridPosX = getGridPosX(posX);
        int gridPosY = getGridPosY(posZ);
        switch (trackType)
        {
            case TrackType.TracksC4:
                CheckRemoveBumper(BumperTypeEnum.NORTH, gridPosX, gridPosY);
                CheckRemoveBumper(BumperTypeEnum.EAST, gridPosX, gridPosY);
                break;
            case TrackType.TracksC1:
                CheckRemoveBumper(BumperTypeEnum.NORTH, gridPosX, gridPosY);
                CheckRemoveBumper(BumperTypeEnum.WEST, gridPosX, gridPosY);
                break;
            case TrackType.TracksC2:
                CheckRemoveBumper(BumperTypeEnum.SOUTH, gridPosX, gridPosY);
                CheckRemoveBumper(BumperTypeEnum.EAST, gridPosX, gridPosY);
                break;
            case TrackType.TracksC3:
                CheckRemoveBumper(BumperTypeEnum.SOUTH, gridPosX, gridPosY);
                CheckRemoveBumper(BumperTypeEnum.WEST, gridPosX, gridPosY);
                break;
            case TrackType.TracksV:
                CheckRemoveBumper(BumperTypeEnum.SOUTH, gridPosX, gridPosY);
                CheckRemoveBumper(BumperTypeEnum.NORTH, gridPosX, gridPosY);
                break;
            case TrackType.TracksH2:
                CheckRemoveBumper(BumperTypeEnum.EAST, gridPosX, gridPosY);
                CheckRemoveBumper(BumperTypeEnum.WEST, gridPosX, gridPosY);
                break;
        }
    }
    /// <summary>
    /// Counts the pieces on the tile that end on the given side and removes that side's bumper when
    /// the count is 0 or 1. Example: a tile with C1 and V counts 2 on NORTH and keeps its bumper; a
    /// tile with only C1 counts 1 and loses it.
    /// </summary>
    private static void CheckRemoveBumper(BumperTypeEnum bumperType, int gridPosX, int gridPosY)
    {
        int bumperCount = 0;
        switch (bumperType)
        {
            case BumperTypeEnum.NORTH:
                bumperCount += isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY) ? 1 : 0;
                break;
            case BumperTypeEnum.SOUTH:
                bumperCount += isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksV, gridPosX, gridPosY) ? 1 : 0;
                break;
            case BumperTypeEnum.EAST:
                bumperCount += isTrackTypeOnTile(TrackType.TracksC4, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksC2, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY) ? 1 : 0;
                break;
            case BumperTypeEnum.WEST:
                bumperCount += isTrackTypeOnTile(TrackType.TracksC1, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksC3, gridPosX, gridPosY) ? 1 : 0;
                bumperCount += isTrackTypeOnTile(TrackType.TracksH2, gridPosX, gridPosY) ? 1 : 0;
                break;
        }
        if (bumperCount <= 1)
        {
            RemoveBumper(bumperType, gridPosX, gridPosY);
        }
    }
}
