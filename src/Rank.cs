/*
 * Rank pairs a rank name with a number, and its static AdvanceRank maps a rank name to the next of
 * ten fixed titles using exact, case-sensitive string comparison.
 */
using UnityEngine;

public class Rank 
{
	public string rankName;
	public int 	rankNumber;
	
	public const string RANK_FLIGHT_TRAINNEE = "Flight Trainee";
	public const string RANK_THIRD_OFFICER = "Third Officer";
	public const string RANK_SECOND_OFFICER = "Second Officer";
	public const string RANK_FIRST_OFFICER = "First Officer";
	public const string RANK_WINGMAN = "Wingman";
	public const string RANK_ALPHA_PILOT = "Alpha Pilot";
	public const string RANK_MAVERICK = "Maverick";
	public const string RANK_PRIVATE_CLASS = "Private Class";
	public const string RANK_ELITE_STATUS = "Elite Status";
	public const string RANK_PELBEVIK_CHOPPER_PILOT = "Pelbevik Chopper Pilot";
	
	/// <summary>
	/// Walks the chain from Flight Trainee up to Pelbevik Chopper Pilot; "Maverick" gives "Private
	/// Class", while the last rank and any unknown name come back unchanged.
	/// </summary>
	public static string AdvanceRank( string currentRankName)
	{
		string newRankName = currentRankName;
		
		if(currentRankName == RANK_FLIGHT_TRAINNEE)
			newRankName = RANK_THIRD_OFFICER;		
		else if(currentRankName == RANK_THIRD_OFFICER)
			newRankName = RANK_SECOND_OFFICER;
		else if(currentRankName == RANK_SECOND_OFFICER)
			newRankName = RANK_FIRST_OFFICER;
		else if(currentRankName == RANK_FIRST_OFFICER)
			newRankName = RANK_WINGMAN;
		else if(currentRankName == RANK_WINGMAN)
			newRankName = RANK_ALPHA_PILOT;
		else if(currentRankName == RANK_ALPHA_PILOT)
			newRankName = RANK_MAVERICK;
		else if(currentRankName == RANK_MAVERICK)
			newRankName = RANK_PRIVATE_CLASS;
		else if(currentRankName == RANK_PRIVATE_CLASS)
			newRankName = RANK_ELITE_STATUS;
		else if(currentRankName == RANK_ELITE_STATUS)
			newRankName = RANK_PELBEVIK_CHOPPER_PILOT;
		
		return newRankName;
	}
}
