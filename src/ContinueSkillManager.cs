/*
 * Keeps one scene marker per continuous-skill flag id. updateSkills creates or moves the marker
 * for each entry in the list and destroys any marker whose id is absent, so the scene follows the
 * latest list. A null list removes every marker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//持续技能(浮标等): 按5106每个关键帧给的列表在海面上放标记, 列表里没有了就去掉
public class ContinueSkillManager : MonoBehaviour
{
	Dictionary<int, GameObject> _marks = new Dictionary<int, GameObject>();
	Dictionary<int, sProt5106ContinueSkill> _skills = new Dictionary<int, sProt5106ContinueSkill>();

	public void updateSkills(ArrayList list)
	{
		List<int> alive = new List<int>();
		if (list != null)
		{
			foreach (sProt5106ContinueSkill cs in list)
			{
				alive.Add(cs._flagId);
				_skills[cs._flagId] = cs;
				GameObject mark;
				// A marker destroyed elsewhere compares equal to null and is spawned again.
				if (!_marks.TryGetValue(cs._flagId, out mark) || mark == null)
				{
					mark = spawn(cs);
					_marks[cs._flagId] = mark;
				}
				mark.transform.position = new Vector3(cs._x, 0.1f, cs._y);
			}
		}
		// Ids to remove are collected first because the dictionary can't change while its keys are
		// enumerated.
		List<int> gone = new List<int>();
		foreach (int id in _marks.Keys)
		{
			if (!alive.Contains(id))
			{
				gone.Add(id);
			}
		}
		foreach (int id in gone)
		{
			if (_marks[id] != null)
			{
				Destroy(_marks[id]);
			}
			_marks.Remove(id);
			_skills.Remove(id);
		}
	}

	GameObject spawn(sProt5106ContinueSkill cs)
	{
		sProt5110SkillItem info = Game.getGame().getSkillInfo(cs._skillId);
		GameObject prefab = info != null ? Resources.Load("Skills/Buoy/Buoy_" + info._effectId) as GameObject : null;
		// Without skill info or prefab an empty GameObject is used, so the flag still has a marker
		// to move and remove.
		GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject();
		go.name = "ContinueSkill_" + cs._flagId + "_" + cs._skillId;
		return go;
	}
}
