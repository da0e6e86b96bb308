/*
 * Shows race progress as a horizontal bar. When the manager enters Play or Menu, it reads the
 * current world's segments, places the finish marker at the fraction of segments up to the current
 * one, shows one segment per config entry, and fills those whose unlock distance the finish line
 * reaches. Each FixedUpdate it moves the player and competitor markers by travel distance over
 * FinishLine, scaled by finishValue. The state handler is subscribed in Awake and removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TopDistanceIndicatorUI : MonoBehaviour
{
    [SerializeField]
    private Image Player;

    [SerializeField]
    private Image Competitor;

    [SerializeField]
    private Image Finish;

    [SerializeField]
    private Image Segment;

    [Inject]
    private PlayerCharacter player;

    [Inject]
    private CompetitorCharacter competitor;

    [Inject]
    private GamePlayManager manager;

    public Transform SegmentsRoot;

    [SerializeField]
    private List<Image> segmentsList;

    private List<ConfigData.SegmentConfigData> worldSegments;

    /// <summary>
    /// Defaults to 1, so the markers span the full width until the first state event sets the
    /// finish.
    /// </summary>
    private float finishValue = 1f;

    private RectTransform Root
    {
        get
        {
            return GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Defaults to 1 until the manager supplies a value. FixedUpdate skips values at or below
    /// epsilon to avoid dividing by zero.
    /// </summary>
    private float FinishLine = 1f;

    private void Awake()
    {
        manager.OnEnteringState += Manager_OnEnteringState;
    }

    private void Manager_OnEnteringState(GamePlayManager.State state)
    {
        if (state == GamePlayManager.State.Play || state == GamePlayManager.State.Menu)
        {
            // World ids are 1-based, so the world list is indexed with CurrentWorldId - 1.
            worldSegments = ConfigData.Current.WorldsConfig.WorldConfigList[manager.CurrentWorldId - 1].SegmentConfigList;

            var segmentsCount = worldSegments.Count;

            // For example, with 4 segments and CurrentSegmentId 1, the finish marker sits at 0.5
            // of the width.
            SetFinish((float)(manager.CurrentSegmentId + 1) / segmentsCount);

            SetSegments(segmentsCount);

            FinishLine = manager.FinishLine;

            FillRunProgress(FinishLine);
        }
    }

    private void OnDestroy()
    {
        manager.OnEnteringState -= Manager_OnEnteringState;
    }

    public void SetSegments(int segments)
    {
        try
        {
            // Segment objects are only ever added, never destroyed. Surplus children are hidden
            // instead, and the ones needed again are shown, so segmentsList stays in step with the
            // children.
            if (SegmentsRoot.childCount < segments)
            {
                int s = SegmentsRoot.childCount;
                for (; s < segments; s++)
                {
                    var seg = Instantiate(Segment, SegmentsRoot);
                    seg.gameObject.SetActive(true);
                    // Each clone needs a child named fillProgress. A missing one throws, and the
                    // catch below logs it.
                    var ch = seg.transform.Find("fillProgress");
                    segmentsList.Add(ch.GetComponent<Image>());
                }
            }
            for (var t = 0; t < SegmentsRoot.childCount; t++)
            {
                SegmentsRoot.GetChild(t).gameObject.SetActive(t < segments);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    public void SetFinish(float value)
    {
        finishValue = value;

        var finPos = Finish.rectTransform.localPosition;
        // rect.x is the left edge relative to the pivot, so a value of 0 puts the marker at the
        // left edge and 1 at the right. For example, a centred rect 600 wide gives -300 + 0.5 *
        // 600 = 0 for a value of 0.5.
        finPos.x = value * Root.rect.width + Root.rect.x;
        Finish.rectTransform.localPosition = finPos;
    }

    public void SetPlayer(float value)
    {
        var finPos = Player.rectTransform.localPosition;
        // Scaling by finishValue makes reaching FinishLine land on the finish marker. For example,
        // with finishValue 0.5, a value of 0.5 is a quarter of the width.
        finPos.x = value * Root.rect.width * finishValue + Root.rect.x;
        Player.rectTransform.localPosition = finPos;
    }

    public void SetCompetitor(float value)
    {
        var finPos = Competitor.rectTransform.localPosition;
        finPos.x = value * Root.rect.width * finishValue + Root.rect.x;
        Competitor.rectTransform.localPosition = finPos;
    }

    private void FillRunProgress(float endDistance)
    {
        for (int i = 0; i < worldSegments.Count; i++)
        {
            // Indexes segmentsList up to worldSegments.Count, which SetSegments has already grown
            // to at least that size in the same handler.
            segmentsList[i].enabled = endDistance >= worldSegments[i].UnlockDistance;
        }
    }

    private void OnValidate()
    {
        // In the editor, takes SegmentsRoot from the template's parent and registers each existing
        // child's fill image. The Contains check keeps repeated validation from adding duplicates.
        SegmentsRoot = Segment.rectTransform.parent;
        for (int i = 0; i < SegmentsRoot.childCount; i++)
        {
            if (!segmentsList.Contains(SegmentsRoot.GetChild(i).Find("fillProgress").GetComponent<Image>()))
            {
                segmentsList.Add(SegmentsRoot.GetChild(i).Find("fillProgress").GetComponent<Image>());
            }
        }
    }

    private void FixedUpdate()
    {
        if (FinishLine > float.Epsilon)
        {
            float playerValue = player.TravelDistance / FinishLine;

            SetPlayer(playerValue);

            float competitorValue = competitor.TravelDistance / FinishLine;

            SetCompetitor(competitorValue);
        }
    }
}
