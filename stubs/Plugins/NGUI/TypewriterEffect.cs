// Stand-in for the NGUI plug-in: TypewriterEffect, revealing its label's text a character at a time.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = "";
    string mShown;
    int mCount;
    float mAccum;
    bool mActive;

    public bool isActive { get { return mActive; } }

    UILabel Label { get { if (mLabel == null) mLabel = GetComponent<UILabel>(); return mLabel; } }

    void OnEnable() { ResetToBeginning(); }

    // Starts over; a label still showing part of the text gets its whole text back first.
    public void ResetToBeginning()
    {
        if (Label != null && mShown != null && Label.text == mShown) Label.text = mFullText;
        Begin();
    }

    // Takes the label's current text as the text to reveal and starts again from nothing.
    void Begin()
    {
        if (Label == null) return;
        mFullText = Label.text;
        mCount = 0;
        mAccum = 0f;
        mActive = true;
        Show();
    }

    void Show()
    {
        mShown = mFullText.Substring(0, mCount);
        Label.text = mShown;
    }

    void Update()
    {
        if (Label == null) return;
        if (mShown != null && Label.text != mShown) Begin();
        if (!mActive) return;
        mAccum += Time.unscaledDeltaTime * Mathf.Max(1, charsPerSecond);
        int add = Mathf.FloorToInt(mAccum);
        if (add > 0)
        {
            mAccum -= add;
            mCount = Mathf.Min(mFullText.Length, mCount + add);
            Show();
        }
        if (mCount >= mFullText.Length) Done();
    }

    public void Finish()
    {
        if (Label != null && mShown != null && Label.text != mShown) Begin();
        if (!mActive) return;
        mCount = mFullText.Length;
        Show();
        Done();
    }

    void Done()
    {
        mActive = false;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }
}
