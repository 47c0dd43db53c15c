/*
 * Describes one scheduled button prompt: when it appears, its type, count and position, and the id
 * of the following time slot. CompareTo orders instances by time, so lists of them can be sorted
 * chronologically.
 */
using UnityEngine;

public class MiniGameButtonData : System.IComparable
{
	public float time;
	public MiniGameButtonType type;
	public int num;
	public Vector3 pos;
	public bool rndm;
	public bool used;
	public int timeID;
	public int timeIDNext;
	
	private MiniGameButtonData()
	{
		time = 2.0f;
		type = MiniGameButtonType.Tap;
		num = 1;
		pos = new Vector3(0.0f, 0.0f, 0.0f);
        rndm = false;
        used = false;
		timeID = 0;
		timeIDNext = 0;
	}
	
	public MiniGameButtonData(float time, int t_id, MiniGameButtonType type, int num, Vector3 pos)
	{
		this.time = time;
		this.type = type;
		this.num = num;
		this.pos = pos;
        rndm = false;
        used = false;
		timeID = t_id;
		// Both public constructors link the next slot as t_id + 1.
		timeIDNext = t_id + 1;
	}
	
	public MiniGameButtonData(float time, int t_id, MiniGameButtonType type, int num)
	{
		this.time = time;
		this.type = type;
		this.num = num;
		this.pos = new Vector3(0.0f, 0.0f, 0.0f);
        // This constructor takes no position, so pos is zero and rndm is set true. It is the only
        // constructor that sets rndm true.
        rndm = true;
        used = false;
		timeID = t_id;
		timeIDNext = t_id + 1;
	}
	
	#region IComparable メンバ
	public int CompareTo(object obj)
	{
		// A non-MiniGameButtonData argument throws InvalidCastException, and a null argument
		// throws NullReferenceException.
		return time.CompareTo(((MiniGameButtonData)obj).time);
	}
	#endregion
}
