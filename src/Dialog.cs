/*
 * Drives one pooled character sprite, either as a customer who walks to a booth slot, waits under
 * a shrinking timer bar and leaves, or as a passer-by who crosses the screen. For a customer, Star
 * starts the walk and iTween calls OnMoveEnd on arrival. While it waits, Update ages the timer and
 * Panduan polls the demand list. Either path can call Likai; Move then sends the sprite off screen
 * and OnMoveEnd1 hands it to Destor. The state field orders these steps: 0 entering or passing, 1
 * waiting, 2 leave requested, 3 walking out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Dialog : MonoBehaviour
{
	/// <summary>
	/// Seconds spent waiting in state 1; it drives the timer bar.
	/// </summary>
	private float time = 0;
	/// <summary>
	/// Lifetime since enable; after 45 s Update calls Destor in any state.
	/// </summary>
	private float time1 = 0;
	public int id;
	public float time_s;
	public List<Demand> dmlist;
	public int index;
	public Vector2 pos;
	public int state;
	public int bmtype;
	public SpriteRenderer timeimg;
	public SpriteRenderer dialog;
	public GameManager gm;
	public Animator anim;
	public float xpos = 0f;
	private int zf;
	public MaijiaManager mm;


	void Awake()
	{
		// The bubble must be the last child and the timer bar its first child.
		dialog = transform.GetChild(transform.childCount - 1).GetComponent<SpriteRenderer>();
		timeimg = dialog.transform.GetChild(0).GetComponent<SpriteRenderer>();
		anim = GetComponent<Animator>();
	}

	void OnEnable()
	{
		state = 0;
		time = 0;
		time1 = 0;
		dialog.gameObject.SetActive(false);
		// zf is 1 or -1: it mirrors the sprite and starts it at x = 12 or -12.
		zf = Random.Range(0, 2) == 0 ? 1 : -1;
		transform.localScale = new Vector3(zf * 1.8f, 1.8f, 1);
		transform.position = new Vector2(zf * 12, -1);
	}

	/// <summary>
	/// 入场
	/// </summary>
	/// <param name="inde"></param>
	/// <param name="_bo"></param>
	public void Star(int inde, bool _bo)
	{
		index = inde;
		if(_bo)
		{
			time_s = 20;
		}
		else
		{
			time_s = 2;
		}
		foreach(Transform tran in GetComponentsInChildren<Transform>())
		{
			if(tran.GetComponent<SpriteRenderer>())
			{
				// The sorting layer is named by slot, so index 0 uses layer "23" and index 3 uses
				// "20".
				tran.GetComponent<SpriteRenderer>().sortingLayerName = (23 - index).ToString();
			}
		}
		// Booth visibility is applied before the walk, so a customer bound for another booth stays
		// hidden.
		Show();
		anim.SetBool("Move", true);
		iTween.MoveTo(this.gameObject, iTween.Hash("position", transform.parent.TransformPoint(pos), "speed", mm.rdlist[id].speed * Shezhi.gs_sd.value, "oncomplete", "OnMoveEnd", "onCompleteTarget", this.gameObject, "EaseType", "linear"));
	}
	
	public void Guoke()
	{
		// The passer-by gets a random height between 2 and 3 and crosses edge to edge in 8 to 13
		// whole seconds. Its state stays 0, so Destor sends it to the passer-by pool.
		float xx = Random.Range(2f, 3f);
		anim.SetBool("Move", true);
		if(Random.Range(0, 2) == 0)
		{
			transform.localScale = new Vector3(1.6f, 1.6f, 1);
			transform.position = new Vector2(10f, xx);
			iTween.MoveTo(this.gameObject, iTween.Hash("position", transform.parent.TransformPoint(new Vector2(-10f, xx)), "time", Random.Range(8, 14), "oncomplete", "OnMoveEnd1", "onCompleteTarget", this.gameObject, "EaseType", "linear"));
		}
		else
		{
			transform.localScale = new Vector3(-1.6f, 1.6f, 1);
			transform.position = new Vector2(-10f, xx);
			iTween.MoveTo(this.gameObject, iTween.Hash("position", transform.parent.TransformPoint(new Vector2(10f, xx)), "time", Random.Range(8, 14), "oncomplete", "OnMoveEnd1", "onCompleteTarget", this.gameObject, "EaseType", "linear"));
		}
	}

	/// <summary>
	/// 倒计时
	/// </summary>
	void Update()
	{
		if (state == 1)
		{
			time = Mathf.Max(0, time + Time.deltaTime);
			timeimg.transform.localScale = new Vector2((time_s - time) / time_s, 1);
			// With time_s 20, the bar turns yellow at 8 s and red at 14 s, and the customer leaves
			// at 20 s.
			if (time >= 0.7 * time_s)
			{
				timeimg.color = new Color(1, 0, 0, 1);
			}
			else if (time >= 0.4 * time_s)
			{
				timeimg.color = new Color(1, 1, 0, 1);
			}
			if (time >= time_s)
			{
				Likai();
				time = 0;
			}
		}
		// Move runs every frame, outside the state check, so the exit tween starts on the frame
		// after Likai.
		Move();
		time1 += Time.deltaTime;
		if (time1 > 45)
		{
			time1 = 0;
			Destor();
		}
	}

	public void OnMoveEnd()
	{
		state = 1;
		dialog.gameObject.SetActive(true);
		anim.SetBool("Move", false);
		timeimg.color = new Color(0, 1, 0, 1);
		// The chime plays only when Show left the bubble enabled.
		if(dialog.enabled)
		{
			SoundManager._in.Play("叮咚");
		}
		StartCoroutine(Panduan());
	}

	public void OnMoveEnd1()
	{
		StopAllCoroutines();
		Destor();
	}

	/// <summary>
	/// 离开
	/// </summary>
	void Likai()
	{
		state = 2;
		// Frees the slot so another customer can take it.
		gm.poslist[bmtype].pos[index] = null;
		anim.SetBool("Move", true);
	}

	void Move()
	{
		if(state == 2)
		{
			// Going to state 3 stops later frames from restarting the tween. The exit point -10*zf
			// lies on the side opposite the entry.
			state = 3;
			dialog.gameObject.SetActive(false);
			timeimg.color = new Color(0, 1, 0, 0);
			iTween.MoveTo(this.gameObject, iTween.Hash("position", transform.parent.TransformPoint(new Vector2(-10 * zf, -1f)), "speed", mm.rdlist[id].speed * Shezhi.gs_sd.value, "oncomplete", "OnMoveEnd1", "onCompleteTarget", this.gameObject, "EaseType", "linear"));
		}	
	}

	/// <summary>
	/// 摧毁
	/// </summary>
	public void Destor()
	{
		for(int i = 0; i < dmlist.Count; i++)
		{
			dmlist[i].gameObject.SetActive(false);
			LomList._instance.DemandPush(dmlist[i].gameObject);
		}
		dmlist.Clear();
		// Only sprites in state 3 go back to the dialog pool and unsubscribe Show. Every other
		// state goes to the passer-by pool.
		if(state == 3)
		{
			LomList._instance.DialogPush(this.gameObject);
			GameManager._instance.myAction -= Show;
		}
		else
		{
			LomList._instance.GuokePush(this.gameObject);
		}
	}

	public void Show()
	{
		if(BoothManager._in.type == bmtype)
		{
			foreach(Transform tran in GetComponentsInChildren<Transform>())
			{
				if(tran.GetComponent<SpriteRenderer>())
				{
					tran.GetComponent<SpriteRenderer>().enabled = true;
				}
			}
			dialog.enabled = true;
			timeimg.enabled = true;
			for(int i = 0;i < dmlist.Count;i++)
            {
				dmlist[i].GetComponent<SpriteRenderer>().enabled = true;
            }
		}
		else
		{
			foreach (Transform tran in GetComponentsInChildren<Transform>())
			{
				if (tran.GetComponent<SpriteRenderer>())
				{
					tran.GetComponent<SpriteRenderer>().enabled = false;
				}
			}
			timeimg.enabled = false;
			dialog.enabled = false;
			for (int i = 0; i < dmlist.Count; i++)
			{
				dmlist[i].GetComponent<SpriteRenderer>().enabled = false;
			}
		}
	}

	IEnumerator Panduan()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			int tt = 0;
			for(int i = 0; i < dmlist.Count; i++)
			{
				if(dmlist[i].state)
				{
					tt++;
				}
			}
			// An empty demand list counts as fully met on the first poll.
			if(tt >= dmlist.Count)
			{
				StopAllCoroutines();
				Likai();
			}
		}
	}
}
