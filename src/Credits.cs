/*
 * Builds a scrolling credits roll from a fixed list of localization IDs the first time it is
 * enabled, then scrolls it with iTween at a constant speed. Each ID picks a prefab and spacing
 * from the words it contains. The running y offset ends at the bottom of the roll, and that sets
 * the scroll target. Holding any label pauses the scroll and releasing it resumes, while Update
 * switches off labels far from the centre.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : MonoBehaviour {

    public Transform CreditsParent;
    public GameObject BiggestTitlePrefab;
    public GameObject BigTitlePrefab;
    public GameObject TitlePrefab;
    public GameObject NormalTextPrefab;

    public GameObject ScrollPanel;

    /// <summary>
    /// Passed to iTween as speed, so the scroll keeps a constant pace instead of taking a fixed
    /// duration.
    /// </summary>
    public float ScrollSpeed = 1f;

    private bool CreditsSetup = false;
    private bool CreditsOpened = false;

    /// <summary>
    /// Running y of the next label, moving downward; after setup it marks the bottom of the roll.
    /// </summary>
    private float currentPosition = 0;

    /// <summary>
    /// Array order sets the top-to-bottom layout, and the words in each ID choose its style.
    /// </summary>
    private static string[] CreditsLocalizationIDs = new string[]{

        "ID_CREDITS_BIG_TITLE",
        "ID_CREDITS_BIG_LABEL",
        "ID_CREDITS_CONTACT_TITLE",
        "ID_CREDITS_CONTACT_LABEL",
        "ID_CREDITS_START_TITLE",
        "ID_CREDITS_TITLE_1",
        "ID_CREDITS_LABEL_1",
        "ID_CREDITS_TEXT_1",
        "ID_CREDITS_LABEL_2",
        "ID_CREDITS_TEXT_2",
        "ID_CREDITS_LABEL_3",
        "ID_CREDITS_TEXT_3",
        "ID_CREDITS_LABEL_4",
        "ID_CREDITS_TEXT_4",
        "ID_CREDITS_TITLE_2",
        "ID_CREDITS_LABEL_5",
        "ID_CREDITS_TEXT_5",
        "ID_CREDITS_LABEL_6",
        "ID_CREDITS_TEXT_6",
        "ID_CREDITS_LABEL_7",
        "ID_CREDITS_TEXT_7",
        "ID_CREDITS_LABEL_8",
        "ID_CREDITS_TEXT_8",
        "ID_CREDITS_LABEL_9",
        "ID_CREDITS_TEXT_9",
        "ID_CREDITS_LABEL_10",
        "ID_CREDITS_TEXT_10",
        "ID_CREDITS_LABEL_11",
        "ID_CREDITS_TEXT_11",
        "ID_CREDITS_LABEL_12",
        "ID_CREDITS_TEXT_12",
        "ID_CREDITS_LABEL_13",
        "ID_CREDITS_TEXT_13",
        "ID_CREDITS_LABEL_14",
        "ID_CREDITS_TEXT_14",
        "ID_CREDITS_LABEL_15",
        "ID_CREDITS_TEXT_15"
    };

    private List<GameObject> creditsLabels = new List<GameObject>();
    private bool creditsInitialized = false;

    public void Start()
    {
    }

    public void Update()
    {
        if (creditsInitialized)
        {
            foreach (GameObject label in creditsLabels)
            {
                // Only labels within world y -20 to 20 stay active; the others are switched off
                // until the scroll brings them back into that band.
                if (label.transform.position.y < -20 || label.transform.position.y > 20)
                {
                    label.SetActive(false);
                }
                else
                {
                    label.SetActive(true);
                }
            }
        }
    }

    void OnEnable()
    {
        // Labels are built only once; later enables only rewind the panel to the top and restart
        // the scroll.
        InitializeCredits();
        ScrollPanel.transform.localPosition = Vector3.zero;
        PlayAnimation();
    }

    void OnDisable()
    {
        StopAnimation();
    }

    /// <summary>
    /// Pressing a label pauses the roll, and releasing starts a new tween to the same target that
    /// moves at the same speed.
    /// </summary>
    private void onPress(GameObject sender, bool isPressed)
    {
        if (isPressed)
        {
            StopAnimation();
        }
        else
        {
            PlayAnimation();
        }
    }

    public void InitializeCredits()
    {
        if (!CreditsSetup)
        {
            CreditsSetup = true;

            foreach (string id in CreditsLocalizationIDs)
            {
                // The order of the tests matters because BIG_TITLE also contains TITLE and
                // BIG_LABEL also contains LABEL. For example ID_CREDITS_START_TITLE takes the
                // second branch and ID_CREDITS_LABEL_1 the third.
                if (id.Contains("BIG_TITLE"))
                {
                    // Starting from 0, the first big title sits at -150, and the next label starts
                    // 30 below its printed bottom.
                    currentPosition += -150.0f;
                    currentPosition = AddCreditsLabel(BiggestTitlePrefab, id, currentPosition);
                    currentPosition += -30.0f;
                }
                else if (id.Contains("BIG_LABEL") || id.Contains("TITLE"))
                {
                    currentPosition += -100.0f;
                    currentPosition = AddCreditsLabel(BigTitlePrefab, id, currentPosition);
                    currentPosition += -60.0f;
                }
                else if (id.Contains("LABEL"))
                {
                    currentPosition = AddCreditsLabel(TitlePrefab, id, currentPosition);
                    currentPosition += -30.0f;
                }
                else if (id.Contains("TEXT"))
                {
                    currentPosition = AddCreditsLabel(NormalTextPrefab, id, currentPosition);
                    currentPosition += -90.0f;
                }
            }
            creditsInitialized = true;
        }
    }

    private float AddCreditsLabel(GameObject prefab, string creditsName, float positionY)
    {
        GameObject go = NGUITools.AddChild(CreditsParent.gameObject, prefab);
        go.name = creditsName;
        go.transform.position = new Vector3(0, 0, 0);
        go.transform.localPosition = new Vector3(0, positionY, 0);

        UILabel label = go.GetComponent<UILabel>();
        // With ResizeHeight the label grows to fit its text, so printedSize.y is the height to
        // step past.
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        label.text = Localization.Localize(creditsName);
        label.spacingX = 7;
        label.pivot = UIWidget.Pivot.Center;

        positionY -= label.printedSize.y;

        // The touch area is 1.5 times the label height for the big label and 4 times for every
        // other label.
        go.GetComponent<BoxCollider>().size = new Vector3(label.localSize.x, label.localSize.y * (creditsName.Contains("BIG_LABEL") ? 1.5f : 4.0f), 1.0f);

        UIEventListener.Get(go).onPress += onPress;

        creditsLabels.Add(go);

        return positionY;
    }

    private void PlayAnimation()
    {
        Hashtable tableConf = new Hashtable();
        // The target is the bottom of the roll plus a 60 unit margin, converted to world space
        // through the panel's parent and negated so the panel moves upward by the roll's length.
        tableConf["y"] = -ScrollPanel.transform.parent.transform.TransformPoint(new Vector3(0, currentPosition - 60.0f, 0)).y;
        tableConf["speed"] = ScrollSpeed;
        tableConf["easetype"] = iTween.EaseType.linear;
        tableConf["ignoretimescale"] = true;
        iTween.MoveTo(ScrollPanel, tableConf);
    }

    private void StopAnimation()
    {
        iTween.Stop(ScrollPanel);
    }
}
