/*
 * Pooled pickup that falls under 2D physics, stops at a fixed height and grants money or stars
 * when the pointer enters it. Initialize sets its size and sprite from id and records the business
 * type it belongs to. Show hides it unless that type is the one on screen, and Shanchu returns it
 * to LomList's pool and removes Show from GameManager.myAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class Money : MonoBehaviour
{
    public int id;
    public int bmtype;
    public List<Sprite> splist;

    SpriteRenderer sr;
    Rigidbody2D rd;

    void Awake ()
    {
        sr = GetComponent<SpriteRenderer>();
        rd = GetComponent<Rigidbody2D>();
    }
    private void OnEnable()
    {
        // Each enable restores falling, since the body is left Static once it lands.
        rd.bodyType = RigidbodyType2D.Dynamic;
    }

    void Update ()
    {
        // Freezes the body once it reaches y = -2, which acts as the floor.
        if (transform.position.y <= -2)
        {
            rd.bodyType = RigidbodyType2D.Static;
        }
	}

    public void Initialize(int _id,int _bmtype)
    {
        id = _id;
        // Ids 0 and 4 share the largest scale. Other ids keep their current scale but still index
        // splist, so splist needs an entry for every id used.
        switch (id)
        {
            case 0:
                transform.localScale = new Vector2(0.6f,0.6f);
                break;
            case 1:
                transform.localScale = new Vector2(0.3f, 0.3f);
                break;
            case 2:
                transform.localScale = new Vector2(0.4f, 0.4f);
                break;
            case 3:
                transform.localScale = new Vector2(0.5f, 0.5f);
                break;
            case 4:
                transform.localScale = new Vector2(0.6f, 0.6f);
                break;
        }

        bmtype = _bmtype;
        sr.sprite = splist[id];
    }

    public void Shanchu()
    {
        LomList._instance.MoneyPush(gameObject);
        GameManager._instance.myAction -= Show;
    }

    public void PointerEnter()
    {
        // Id 0 gives one star; ids 1 to 4 give 0.1, 1, 10 and 100 money.
        switch (id)
        {
            case 0:
                GameManager._instance.Starschange(1);
                break;
            case 1:
                GameManager._instance.Moneychange(0.1f);
                break;
            case 2:
                GameManager._instance.Moneychange(1f);
                break;
            case 3:
                GameManager._instance.Moneychange(10f);
                break;
            case 4:
                GameManager._instance.Moneychange(100f);
                break;
        }
    }

    public void Show()
    {
        if (BoothManager._in.type == bmtype)
        {
            GetComponent<SpriteRenderer>().enabled = true;
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = false;
            transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
