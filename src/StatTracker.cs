/*
 * Holds the game's lifetime and per-stage statistics as static counters, which the rest of the
 * program reads and writes through getters and setters. Init loads every counter from the "Stats"
 * JSON string in PlayerPrefs and allocates the per-stage arrays, so it must run before any
 * per-stage getter or setter. ToJSON writes the same keys back out. Each per-stage setter also
 * recomputes its matching lifetime total by summing all stages.
 */
using UnityEngine;
using System;

public class StatTracker {
	private static long starsCaptured = 0;
	private static long pinGreeniesCaptured = 0;
	private static long pinMysteriesCaptured = 0;
	private static long pinBlastCapsCaptured = 0;
	private static long pinTrailsCaptured = 0;
	private static long completedTrails = 0;
	/// <summary>
	/// Holds no value of its own; getStagesUnlocked refreshes it from DataController on every call.
	/// </summary>
	private static int stagesUnlocked;
	private static long attemptedRuns = 0;
	private static long distanceRan = 0;
	private static long subStagesRan = 0;
	private static long obstaclesHit = 0;
	private static long timeInGame = 0;
	/// <summary>
	/// Per-stage arrays hold TOTAL_STAGES entries and are indexed by stage minus one, so stage 1 is
	/// element 0. They stay null until Init runs.
	/// </summary>
	private static long[] attemptedRunsOnStage;
	private static long[] distanceRanOnStage;
	private static int[] subStagesCompleted;
	private static long[] obstaclesHitOnStage;
	private static long[] timeInStage;

	public static long getStarsCaptured() { return starsCaptured; }
	public static long getGreeniesCaptured() { return pinGreeniesCaptured; }
	public static long getMysteriesCaptured() { return pinMysteriesCaptured; }
	public static long getBlastCapsCaptured() { return pinBlastCapsCaptured; }
	public static long getTrailsCaptured() { return pinTrailsCaptured; }
	public static long getCompletedTrails() { return completedTrails; }
	/// <summary>
	/// Reads the current count from DataController each time rather than from saved stats, and
	/// ToJSON does not store it.
	/// </summary>
	public static long getStagesUnlocked() {
		stagesUnlocked = DataController.StagesUnlocked;
		return stagesUnlocked;
	}
	public static long getAttemptedRuns() { return attemptedRuns; }
	public static long getDistanceRan() { return distanceRan; }
	public static long getSubStagesRan() { return subStagesRan; }
	public static long getObstaclesHit() { return obstaclesHit; }
	public static long getTimeInGame() { return timeInGame; }

	public static string getFormattedDistanceRan() {
		// Tripling the stored distance gives feet. For example, 1000 gives "3000ft", while 2000
		// gives 6000 ft, which reaches a mile or more and shows as "1.14mi".
		long totalFt = distanceRan * 3;
		return (totalFt < 5280 ? totalFt.ToString()+"ft" : Math.Round(((double)totalFt)/5280.0d,2).ToString()+"mi");
	}

	public static string getFormattedTimeInGame() {
		long tic = timeInGame;
		// Treats the count as seconds and peels off whole days, then hours, then minutes. For
		// example, 90061 gives 1 day, 3661 remains for 1 hour, 61 remains for 1 minute, and "1d 1h
		// 1m 1s" results.
		int d = (int)((tic / 60 / 60) / 24);
		tic -= d*(60*60*24);
		int h = (int)(tic / 60 / 60);
		tic -= (h*60*60);
		int m = (int)(tic / 60);
		tic -= (m*60);
		int s = (int)tic;
		return d.ToString()+"d "+h.ToString()+"h "+m.ToString()+"m "+s.ToString()+"s";
	}

	/// <summary>
	/// Stage numbers start at 1. Stage 0 or a stage above TOTAL_STAGES throws an index exception.
	/// </summary>
	public static long getAttemptedRunsOnStage(int stage) { return attemptedRunsOnStage[stage-1]; }
	public static long getDistanceRanOnStage(int stage) { return distanceRanOnStage[stage-1]; }
	public static int getSubStagesCompleted(int stage) { return subStagesCompleted[stage-1]; }
	public static long getObstaclesHitOnStage(int stage) { return obstaclesHitOnStage[stage-1]; }
	public static long getTimeInStage(int stage) { return (timeInStage[stage-1]); }

	/// <summary>
	/// Uses the same day, hour, minute and second breakdown as getFormattedTimeInGame, but for one
	/// stage's time.
	/// </summary>
	public static string getFormattedTimeInStage(int stage) {
		long tis = timeInStage[stage-1];
		int d = (int)((tis / 60 / 60) / 24);
		tis -= d*(60*60*24);
		int h = (int)(tis / 60 / 60);
		tis -= (h*60*60);
		int m = (int)(tis / 60);
		tis -= (m*60);
		int s = (int)tis;
		return d.ToString()+"d "+h.ToString()+"h "+m.ToString()+"m "+s.ToString()+"s";
	}

	public static void setStarsCaptured(long val) {starsCaptured = val;}
	public static void setGreeniesCaptured(long val) {pinGreeniesCaptured = val;}
	public static void setMysteriesCaptured(long val) {pinMysteriesCaptured = val;}
	public static void setBlastCapsCaptured(long val) {pinBlastCapsCaptured = val;}
	public static void setTrailsCaptured(long val) {pinTrailsCaptured = val;}
	public static void setCompletedTrails(long val) {completedTrails = val;}
	/// <summary>
	/// A total set directly here is overwritten the next time its per-stage setter recomputes the
	/// sum.
	/// </summary>
	public static void setAttemptedRuns(long val) {attemptedRuns = val;}
	public static void setDistanceRan(long val) {distanceRan = val;}
	public static void setTimeInGame(long val) {timeInGame = val;}
	
	/// <summary>
	/// Rebuilds the lifetime total from every stage after storing the new value, so the total
	/// always matches the stage values.
	/// </summary>
	public static void setAttemptedRunsOnStage(int stage, long val) { attemptedRunsOnStage[stage-1] = val;
		long tempSum = 0;
		for (int i = 0; i < DataController.TOTAL_STAGES; i++)
			tempSum += attemptedRunsOnStage[i];
		attemptedRuns = tempSum;
	}
	public static void setDistanceRanOnStage(int stage, long val) { distanceRanOnStage[stage-1] = val;
		long tempSum = 0;
		for (int i = 0; i < DataController.TOTAL_STAGES; i++)
			tempSum += distanceRanOnStage[i];
		distanceRan = tempSum;
	}
	/// <summary>
	/// subStagesRan has no setter of its own and changes only through this sum or through Init.
	/// </summary>
	public static void setSubStagesCompleted(int stage, int val) { subStagesCompleted[stage-1] = val;
		long tempSum = 0;
		for (int i = 0; i < DataController.TOTAL_STAGES; i++)
			tempSum += subStagesCompleted[i];
		subStagesRan = tempSum;
	}
	public static void setObstaclesHitOnStage(int stage, long val) { obstaclesHitOnStage[stage-1] = val;
		long tempSum = 0;
		for (int i = 0; i < DataController.TOTAL_STAGES; i++)
			tempSum += obstaclesHitOnStage[i];
		obstaclesHit = tempSum;
	}
	public static void setTimeInStage(int stage, long val) { timeInStage[stage-1] = val;
		long tempSum = 0;
		for (int i = 0; i < DataController.TOTAL_STAGES; i++)
			tempSum += timeInStage[i];
		timeInGame = tempSum;
	}

	public static void Init() {
		// Every field, including lifetime totals, is read back as saved, so totals are not
		// re-derived from the stage arrays here.
		JSONObject statsJSON = new JSONObject(PlayerPrefs.GetString("Stats"));
		
		starsCaptured = statsJSON.optLong("starsCaptured");
		pinGreeniesCaptured = statsJSON.optLong("pinGreeniesCaptured");
		pinMysteriesCaptured = statsJSON.optLong("pinMysteriesCaptured");
		pinBlastCapsCaptured = statsJSON.optLong("pinBlastCapsCaptured");
		pinTrailsCaptured = statsJSON.optLong("pinTrailsCaptured");
		completedTrails = statsJSON.optLong("completedTrails");
		attemptedRuns = statsJSON.optLong("attemptedRuns");
		distanceRan = statsJSON.optLong("distanceRan");
		subStagesRan = statsJSON.optLong("subStagesRan");
		obstaclesHit = statsJSON.optLong("obstaclesHit");
		timeInGame = statsJSON.optLong("timeInGame");

		// Arrays are reallocated on every Init call, which discards any per-stage values set
		// before it.
		attemptedRunsOnStage = new long[DataController.TOTAL_STAGES];
		distanceRanOnStage = new long[DataController.TOTAL_STAGES];
		subStagesCompleted = new int[DataController.TOTAL_STAGES];
		obstaclesHitOnStage = new long[DataController.TOTAL_STAGES];
		timeInStage = new long[DataController.TOTAL_STAGES];

		for (int i = 0; i < DataController.TOTAL_STAGES; i++) {
			attemptedRunsOnStage[i] = statsJSON.optLong("attemptedRunsOnStage_"+(i+1));
			distanceRanOnStage[i] = statsJSON.optLong("distanceRanOnStage_"+(i+1));
			subStagesCompleted[i] = statsJSON.optInt("subStagesCompleted_"+(i+1));
			// The key is "obstaclesHit_N", not the field name, and it must stay identical to the
			// key used in ToJSON.
			obstaclesHitOnStage[i] = statsJSON.optLong("obstaclesHit_"+(i+1));
			timeInStage[i] = statsJSON.optLong("timeInStage_"+(i+1));
		}
	}

	/// <summary>
	/// Builds a new JSONObject holding every field that Init reads, under the same key names.
	/// </summary>
	public static JSONObject ToJSON() {
		JSONObject statsJSON = new JSONObject();

		statsJSON.put("starsCaptured",starsCaptured);
		statsJSON.put("pinGreeniesCaptured",pinGreeniesCaptured);
		statsJSON.put("pinMysteriesCaptured",pinMysteriesCaptured);
		statsJSON.put("pinBlastCapsCaptured",pinBlastCapsCaptured);
		statsJSON.put("pinTrailsCaptured",pinTrailsCaptured);
		statsJSON.put("completedTrails",completedTrails);
		statsJSON.put("attemptedRuns",attemptedRuns);
		statsJSON.put("distanceRan",distanceRan);
		statsJSON.put("subStagesRan",subStagesRan);
		statsJSON.put("obstaclesHit",obstaclesHit);
		statsJSON.put("timeInGame",timeInGame);

		// Writes stage keys numbered from 1, matching the numbering Init reads back.
		for (int i = 0; i < DataController.TOTAL_STAGES; i++) {
			statsJSON.put("attemptedRunsOnStage_"+(i+1), attemptedRunsOnStage[i]);
			statsJSON.put("distanceRanOnStage_"+(i+1), distanceRanOnStage[i]);
			statsJSON.put("subStagesCompleted_"+(i+1), subStagesCompleted[i]);
			statsJSON.put("obstaclesHit_"+(i+1), obstaclesHitOnStage[i]);
			statsJSON.put("timeInStage_"+(i+1), timeInStage[i]);
		}
		return statsJSON;
	}
}
