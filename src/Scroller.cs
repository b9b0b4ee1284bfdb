/*
 * Runs a horizontal level selector: items before the current index sit to the left, items after it
 * to the right, and the current one sits at the select zone's center. Taps and swipes inside
 * scroll_zone start scroll_anim, which closes the current item and calls Scroll_To to shift the
 * index and lists. Pos_To then animates every item into place, updates name, colors, sound and
 * lock display, and tells GameManager the chosen level. A tap on the middle spends crystals to
 * unlock a locked level, and the ready flag blocks input while items move.
 */
using UnityEngine;
using System.Collections;

public class Scroller : MonoBehaviour 
{
	public Transform before_p;
	public Transform after_p;
	public float distance_item;
	public System.Collections.Generic.List<Transform> items;
	public Collider2D select_zone;
	public Collider2D scroll_zone;
	public TextMesh lvl_name;
	public GameObject[] _lock;
	public bool ready;
	public AudioSource a_source;

	[SerializeField] private string[] lvl_names;
	[SerializeField] private bool[] lvl_lock;
	[SerializeField] private Color[] lvl_colors;
	[SerializeField] private int[] lvl_prices;
	public Color_Controller color_manager;
	public GameManager g_manager;
	public Menu menu;
	
	private Transform current_selected_item;
	private SpriteRenderer last_level_sprite;
	private int current_index;
	private Vector3 center;
	private System.Collections.Generic.List<Transform> before_list;
	private System.Collections.Generic.List<Transform> after_list;
	private LayerMask lm_scroll;
	private Vector3 m_pos_a;
	private Vector3 m_pos_b;

	void Start()
	{	
		center = select_zone.transform.localPosition;
		// Bit mask selecting layer 11.
		lm_scroll = 1 << 11;
		Init(0);

        // Saved purchases are applied after Init(0); only indexes 1 and 2 are stored.
        if(PlayerPrefs.GetInt("lvl_arsenal") == 1)
        {
            lvl_lock[1] = false;
        }
        if (PlayerPrefs.GetInt("lvl_geometry") == 1)
        {
            lvl_lock[2] = false;
        }
    }

	void Update()
	{
		if(ready == true && Input.GetMouseButtonDown(0))
		{
			m_pos_a = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			m_pos_a = new Vector3(m_pos_a.x, m_pos_a.y, 0);
		}

		if(ready == true && Input.GetMouseButtonUp(0))
		{
			m_pos_b = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			m_pos_b = new Vector3(m_pos_b.x, m_pos_b.y, 0);

			if(scroll_zone.OverlapPoint(new Vector2(m_pos_b.x, m_pos_b.y)))
			{
				// Press and release at the same world point counts as a tap; its x picks next,
				// previous or buy.
				if(m_pos_b == m_pos_a)
				{
					if(m_pos_b.x > center.x + 0.6f)
					{
						if(after_list.Count > 0)
						{
							StartCoroutine(scroll_anim(0, -1));
						}
					}
					else if(m_pos_b.x < center.x - 0.6f)
					{
						if(before_list.Count > 0)
						{
							StartCoroutine(scroll_anim(0, 1));
						}
					}
					else if((m_pos_b.x > -0.6f && m_pos_b.x < 0.6f))
					{
						// The buy zone uses absolute x from -0.6 to 0.6, not the center. A price
						// of -1 passes this check but buys nothing; a price of 50 with 80 crystals
						// unlocks the level and adds -50.
						if(GameManager.all_crystall >= lvl_prices[current_index])
						{
							if(lvl_prices[current_index] != -1 && lvl_lock[current_index])
							{
								Unlock(current_index);
								g_manager.Add_Crystall(-1 * lvl_prices[current_index]);
							}
						}
						else
						{
							menu.No_Money();
						}

					}
				}

				// A drag counts as a swipe only beyond 0.25 units: dragging left shows the next
				// item (direction -1), dragging right the previous one.
				if(m_pos_b != m_pos_a)
				{
					if(m_pos_a.x > m_pos_b.x + 0.25f)
					{
						if(after_list.Count > 0)
						{
							StartCoroutine(scroll_anim(0, -1));
						}
					}
					else if(m_pos_a.x < m_pos_b.x - 0.25f)
					{
						if(before_list.Count > 0)
						{
							StartCoroutine(scroll_anim(0, 1));
						}
					}
				}
			}
		}
	}

	private IEnumerator scroll_anim(float t, int d)
	{
		// Closes the item being left and shows its sprite again, which Pos_To hides on the
		// selected item.
		Animation lvl_close_anim = current_selected_item.GetChild(0).GetComponent<Animation>();
		lvl_close_anim.Play("lvl_close_anim");

		SpriteRenderer sp = current_selected_item.GetComponent<SpriteRenderer>();
		sp.enabled = true;

		yield return new WaitForSeconds(t);
		Scroll_To(d);
	}

	/// <summary>
	/// Rebuilds both lists around index, places items without sound and leaves ready false.
	/// </summary>
	public void Init(int index)
	{
		after_list = new System.Collections.Generic.List<Transform>();
		before_list = new System.Collections.Generic.List<Transform>();

		if(index > 0)
		{
			for(int i = 0; i < index; i++)
			{
				before_list.Add(items[i]);
			}
		}
		if(index < items.Count)
		{
			for(int i = index + 1; i < items.Count; i++)
			{
				after_list.Add(items[i]);
			}
		}

        current_selected_item = items[index];
		current_index = index;

		Pos_To(true);
        ready = false;
    }

	public void Scroll_To(int direction)
	{
		// Example with three items at index 0: before {}, after {1, 2} becomes before {0}, after
		// {2}, index 1. A direction with nothing on that side only re-runs Pos_To.
		if(direction == -1)
		{
			if(after_list.Count > 0)
			{
				before_list.Add(items[current_index]);
				after_list.RemoveAt(0);
				current_index++;
				current_selected_item = items[current_index];
			}
		}
		else if(direction == 1)
		{
			if(before_list.Count > 0)
			{
				after_list.Insert(0, items[current_index]);
				before_list.RemoveAt(before_list.Count - 1);
				current_index--;
				current_selected_item = items[current_index];
			}
		}

		Pos_To(false);
    }

	private void Pos_To(bool first_time)
	{
		current_selected_item.localPosition = center;

		if(first_time != true)
		{
			// Input is blocked for 0.6 s, the length of the move tweens below.
			StartCoroutine(wait(0.6f));
		}

		Animation anim = current_selected_item.GetChild(0).GetComponent<Animation>();
		anim.Play("lvl_open_anim");
		SpriteRenderer sp = current_selected_item.GetComponent<SpriteRenderer>();
		sp.enabled = false;

		if(after_list.Count > 0)
		{
			for(int i = 0; i < after_list.Count; i++)
			{
				// After-items line up rightwards from after_p at distance_item spacing, the
				// nearest getting x scale 3 and farther ones less.
				iTween.MoveTo(after_list[i].gameObject, iTween.Hash
				              ("x", after_p.position.x + i * distance_item, 
				 "time", 0.6f,
				             "easetype", iTween.EaseType.easeOutQuint));

				float scale = 3 / (i + 1);
				iTween.ScaleTo(after_list[i].gameObject, iTween.Hash
				              ("x", scale, "time", 0.54f, 
				              "easetype", iTween.EaseType.easeOutExpo));
			}
		}
		if(before_list.Count > 0)
		{
			for(int i = 0; i < before_list.Count; i++)
			{
				// Before-items line up leftwards, so the last one in before_list, the nearest
				// neighbor, sits on before_p and gets x scale 3.
				iTween.MoveTo(before_list[i].gameObject, iTween.Hash
				              ("x", before_p.position.x - (before_list.Count - 1 - i) * distance_item, 
				 "time", 0.6f,
				              "easetype", iTween.EaseType.easeOutQuint));
	            float scale = 3 / (before_list.Count - i);
				iTween.ScaleTo(before_list[i].gameObject, iTween.Hash
				              ("x", scale, "time", 0.54f, 
				 "easetype", iTween.EaseType.easeOutExpo));
			}
		}

		g_manager.Set_Level(current_index);
		current_selected_item.localScale = new Vector3(1, current_selected_item.localScale.y, 0);
		lvl_name.text = lvl_names[current_index];
		color_manager.Set_Colors(current_index);

		// Если не первый раз, то включаем звук
		if(first_time != true)
		{
			a_source.Play();
		}


		//последний блок отвечает за локи уровня
		Lock(current_index, false);
		// Lock(false) first refreshes the price text and enables play; a locked level then shows
		// the lock again and disables play.
		if(lvl_lock[current_index] == true)
		{
			Lock(current_index, true);
		}
	}

	private void Lock(int index, bool b)
	{
		_lock[index].SetActive(b);
		_lock[index].transform.GetChild(0).GetComponent<TextMesh>().text = lvl_prices[index].ToString();
		// Play is enabled only while the lock is hidden.
		g_manager.Activate_Play(!b);
	}

	private void Unlock(int index)
	{
		if(lvl_lock[index] == true)
		{
			Lock(index, false);
			lvl_lock[index] = false;

            // Only indexes 1 and 2 persist, under the keys Start reads back.
            if (index == 1)
            {
                PlayerPrefs.SetInt("lvl_arsenal", 1);
            }
            if (index == 2)
            {
                PlayerPrefs.SetInt("lvl_geometry", 1);
            }
		}
	}

	private IEnumerator wait(float t)
	{
		// ready stays false for t seconds, then Update accepts input again.
		ready = false;
		yield return new WaitForSeconds(t);
		ready = true;
	}
}
