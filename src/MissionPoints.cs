/*
 * Indexes this object's child transforms as mission points. Each child is keyed both by the first
 * run of digits in its name and by a PointType parsed from the name's second space-separated word.
 * The tables are built by InitPoints, either called directly or by the indexers on their first
 * use, and a scene instance is found lazily for static access. GetRandomNearWith picks a random
 * point of another type that lies beyond a minimum distance. Two context-menu helpers reformat
 * child names: one logs them and the other renames the children.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MissionPoints : MonoBehaviour
{
	static MissionPoints _instance;

	public List<Point> points;
	/// <summary>
	/// Null until InitPoints runs; the indexers treat null as the cue to build.
	/// </summary>
	Dictionary<string, Transform> Points;
	Dictionary<PointType, Transform> PointsFromType;

	public static MissionPoints instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<MissionPoints>();
			}

			return _instance;
		}
	}

	[ContextMenu("InitPoints")]
	public void InitPoints()
	{
		if (points == null)
		{
			points = new List<Point>();
		}
		else
		{
			points.Clear();
		}

		Points = new Dictionary<string, Transform>();
		PointsFromType = new Dictionary<PointType, Transform>();

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform childTransform = transform.GetChild(i);
			// Takes only the first run of digits, so a name starting "(12) " yields key "12", and
			// a name with no digits yields an empty key.
			string key = Regex.Match(childTransform.name, @"[0-9]+").Value;

			Point point = new Point(key, childTransform);

			points.Add(point);
			// Dictionary.Add throws on a repeated key or PointType, so each child's key and type
			// must be unique.
			Points.Add(key, childTransform);
			PointsFromType.Add(point.Type, point.t_point);
		}
	}

	[ContextMenu("Print")]
	public void Print()
	{
		InitPoints();

		string result = String.Empty;

		foreach (KeyValuePair<string, Transform> p in Points)
		{
			string s = string.Empty;
			s += p.Key + ",";
			string[] ss = p.Value.name.Split(' ', '_', '-');


			for (int j = 0; j < ss.Length; j++)
			{
				string word = ss[j];

				// Skips the bracketed number so it does not reappear in the joined words.
				if (Regex.Match(word, @"\([0-9]+\)").Success)
				{
					continue;
				}
				// Capitalises each word and joins the words with no separator; for example, "(3)
				// Gas_station" logs as "3,GasStation".
				word = word[0].ToString().ToUpper() + word.Remove(0, 1);
				s += word;
			}


			s += Environment.NewLine;
			result += s;
		}

		Debug.Log(result);
	}

	[ContextMenu("Rename")]
	void Rename()
	{
		InitPoints();

		foreach (KeyValuePair<string, Transform> p in Points)
		{
			string s = string.Empty;
			// The key is put back in front, so "(3) Gas_station" becomes "(3) GasStation".
			s += $"({p.Key}) ";
			string[] ss = p.Value.name.Split(' ', '_', '-');

			for (int j = 0; j < ss.Length; j++)
			{
				string word = ss[j];

				if (Regex.Match(word, @"\([0-9]+\)").Success)
				{
					continue;
				}

				word = word[0].ToString().ToUpper() + word.Remove(0, 1);
				s += word;
			}

			p.Value.name = s;
		}
	}

	[Serializable]
	public class Point
	{
		public string key;
		public Transform t_point;
		public PointType Type;

		public Point(string newKey, Transform new_t_point)
		{
			key = newKey;
			t_point = new_t_point;
			// Reads the second space-separated word, so names must look like "(key) TypeName...";
			// a missing word or an unknown type name makes construction throw.
			Type = (PointType) Enum.Parse(typeof(PointType), t_point.name.Split(' ')[1]);
		}
	}

	public Transform this[string key]
	{
		get
		{
			// Builds the tables on first lookup; an unknown key returns null.
			if (Points == null) InitPoints();

			if (Points.ContainsKey(key))
			{
				return Points[key];
			}

			return null;
		}
	}

	public Transform this[PointType key]
	{
		get
		{
			// Points is checked because both tables are created together in InitPoints.
			if (Points == null) InitPoints();

			if (PointsFromType.ContainsKey(key))
			{
				return PointsFromType[key];
			}

			return null;
		}
	}

	/// <summary>
	/// Tries the types other than nearPoint in random order until one maps to a point farther than
	/// moreDostance, or returns null when none does; nearPoint itself must have a point.
	/// </summary>
	public Transform GetRandomNearWith(PointType nearPoint, float moreDostance = 50f)
	{
		Transform resultPoint = null;

		Array values = Enum.GetValues(typeof(PointType));

		List<PointType> listValues = new List<PointType>();

		for (int i = 0; i < values.Length; i++)
		{
			PointType pointType = (PointType) values.GetValue(i);

			if (pointType != nearPoint)
			{
				listValues.Add(pointType);
			}
		}

		// Keeps drawing until a candidate lies farther than moreDostance from the nearPoint point.
		// For example, with the default of 50, a point 30 away is discarded and one 60 away is
		// returned; a type with no point yields null and the loop draws again.
		while (resultPoint == null || Vector3.Distance(resultPoint.position, this[nearPoint].position) <= moreDostance)
		{
			if (listValues.Count == 0)
			{
				return null;
			}

			PointType finalPointType = listValues[UnityEngine.Random.Range(0, listValues.Count)];
			// Removing the drawn type means each type is tried at most once, so the loop always
			// ends.
			listValues.Remove(finalPointType);
			resultPoint = this[finalPointType];
		}

		return resultPoint;
	}

	/// <summary>
	/// Unlike the indexers, this does not build the tables itself.
	/// </summary>
	public bool Contains(string key)
	{
		return Points.ContainsKey(key);
	}
}
