/*
 * Runs a ticker: AttachText appends messages, and the first one starts a coroutine that moves the
 * text left by speed every 0.015 s until it has passed the left end, then clears it and returns to
 * x = 705. Messages added during a scroll join the same text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScrollText : MonoBehaviour {

    public Text scrollText;
    string content;
    bool scrolling;
    public float speed;
    float scrollDelta;
    public Slider speedSlide;
    int countSpaces;

	// Use this for initialization
	void Start () {
        content = string.Empty;
        Vector2 temp = scrollText.GetComponent<RectTransform>().anchoredPosition;
        temp.x = 705;
        scrollText.GetComponent<RectTransform>().anchoredPosition = temp;
	}

    public void ClearText()
    {
        // Stops the running scroll and resets what the next one reads, as the scroll's end does.
        StopAllCoroutines();
        countSpaces = 0;
        scrollText.text = string.Empty;
        Start();
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void AttachText(string attach)
    {
        // Past 350 characters the running text is cleared before new text is added.
        if (content.Length > 350)
        {
            ClearText();
        }
        if (content != string.Empty)
        {
            content += " *** " + attach + " *** ";
            countSpaces = 0;
        }
        else
        {
            content = "*** " + attach + " *** ";
            StartCoroutine(scrollTheText());
        }
    }

    IEnumerator scrollTheText()
    {
        Vector2 newPos = scrollText.GetComponent<RectTransform>().anchoredPosition;
        // The scroll ends 11 units per character beyond −219, not counting the padding spaces.
        while (newPos.x > -219 - 11 * (scrollText.text.Length - countSpaces))
        {
            scrollText.text = content;
            newPos.x -= speed;
            

            scrollDelta += speed;
            if (scrollDelta >= 10)
            {
                scrollDelta = 0;
                // Once the text's start has moved more than 10 units per character from 705, a
                // space is appended every 10 units of travel; countSpaces keeps these out of the
                // end point.
                if (705 - newPos.x > 10 * scrollText.text.Length)
                {
                    content += " ";
                    countSpaces += 1;
                }
            }
            scrollText.GetComponent<RectTransform>().anchoredPosition = newPos;
            yield return new WaitForSeconds(0.015f);
        }

        countSpaces = 0;
        content = string.Empty;
        scrollText.text = content;
        newPos.x = 705;
        scrollDelta = 0;
        scrollText.GetComponent<RectTransform>().anchoredPosition = newPos;
    }

    public void ChangeSpeed()
    {
        // Slider −2 gives speed 12, −1 gives 8, and anything above −1 gives 4.
        if (speedSlide.value == -2)
        {
            speed = 12;
        }
        if (speedSlide.value == -1)
        {
            speed = 8;
        }
        if (speedSlide.value > -1)
        {
            speed = 4;
        }
    }
}
