/*
 * Holds a finish value and a mission-to-count map, stored as passed in.
 */
using System.Collections.Generic;

public class QuestItemData{

	public int finish;
	public Dictionary<int, int> missionAndCount;

	public QuestItemData(int finish, Dictionary<int, int> missionAndCount){

		this.finish = finish;
		this.missionAndCount = missionAndCount;
	}
}
