/*
 * Declares plain enums of cities, a bit-flag set of the same cities, special types and column
 * indices, plus a one-method interface.
 */
using System;
using UnityEngine;

public enum ECities
{
    /// <summary>
    /// Values run on from 100, so Passau is 127. The flag enum below lists the cities in the same
    /// order, so a value minus 100 is its bit: Hannover at 102 matches 1 &lt;&lt; 2.
    /// </summary>
    Berlin = 100,
    Wolfsburg,
    Hannover,
    Dortmund,
    Hamburg,
    Dresden,
    Leipzig,
    Duisburg,
    Duesseldorf,
    Frankfurt,
    Koeln,
    Aachen,
    Bonn,
    Koblenz,
    Mainz,
    Mannheim,
    Darmstadt,
    Heidelberg,
    Kaiserslautern,
    Saarbruecken,
    Karlsruhe,
    Freiburg,
    Stuttgart,
    Ulm,
    Augsburg,
    Muenchen,
    Nuernberg,
    Passau
}

[System.Flags]
public enum ECitiesFlags
{
    None = 0,
    Berlin = 1 << 0,
    Wolfsburg = 1 << 1,
    Hannover = 1 << 2,
    Dortmund = 1 << 3,
    Hamburg = 1 << 4,
    Dresden = 1 << 5,
    Leipzig = 1 << 6,
    Duisburg = 1 << 7,
    Duesseldorf = 1 << 8,
    Frankfurt = 1 << 9,
    Koeln = 1 << 10,
    Aachen = 1 << 11,
    Bonn = 1 << 12,
    Koblenz = 1 << 13,
    Mainz = 1 << 14,
    Mannheim = 1 << 15,
    Darmstadt = 1 << 16,
    Heidelberg = 1 << 17,
    Kaiserslautern = 1 << 18,
    Saarbruecken = 1 << 19,
    Karlsruhe = 1 << 20,
    Freiburg = 1 << 21,
    Stuttgart = 1 << 22,
    Ulm = 1 << 23,
    Augsburg = 1 << 24,
    Muenchen = 1 << 25,
    Nuernberg = 1 << 26,
    Passau = 1 << 27,
    /// <summary>
    /// One bit past Passau, 1 &lt;&lt; 28, which still fits in a 32-bit int.
    /// </summary>
    Max = 1 << 28,
}

public interface IBase
{
    string GetSpecialName(string nameType);
}

public enum ESpecialType
{
    /// <summary>
    /// Set to -2, outside the 0 to 5 run of the other values.
    /// </summary>
    PlainText = -2,

    StationA = 0,
    StationB,
    StationC,
    Passenger,
    Number,
    Email
}

public enum CSVColumnTypes
{
    UID = 0,
    Category,
    Description,
    Comments,
    German,
    VoiceFiles,
    English
}
