/*
 * Builds a row of tap targets placed at growing z distances from the owner's config, then on every
 * Update compares the owner's z position with the next target and reports a progress value and a
 * Normal, Good or Perfect state. Begin must run before Update, because it stores the owner,
 * rebuilds the blocks and sets the first target. Each target is dropped once the owner has passed
 * it. After the last one, the status resets to Normal with zero values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UniRx;


/// <summary>
/// Snapshot of an input model's state as read by callers through CurrentStatus.
/// </summary>
public struct ModelInputStatus
{
    public override string ToString()
    {
        return "InputStatus(" + State + "," +  NormValue + ")";
    }

    public ModelInputState State;
    public float NormValue;

    /// <summary>
    /// In the distance model this keeps the raw fraction of the current segment that has been
    /// covered, while NormValue is replaced by a zone-relative value inside the Good or Perfect
    /// zones.
    /// </summary>
    public float NormValueOverall;
}

public class DistanceTapModel : IModelInput
{
    public class TapTapBlocks
    {
        public float PlaceDistance;
        public float PerfectTapZone;
        public float GoodTapZone;

        public TapTapBlocks(float distance, float goodZone, float perfectZone)
        {
            PlaceDistance = distance;
            GoodTapZone = goodZone;
            PerfectTapZone = perfectZone;
        }
    }

    /// <summary>
    /// Scales the length of every segment between targets. Changing it after Begin leaves the
    /// blocks that were already built where they are.
    /// </summary>
    public float PlacementKoeff = 0.75f;

    Subject<Unit> dieSignal;

    PlayerCharacter owner;

    List<TapTapBlocks> tapBlocks;
    TapTapBlocks nextBlock = null;
    int blockIndex;

    ModelInputStatus status;

    public DistanceTapModel()
    {
        dieSignal = new Subject<Unit>();
        tapBlocks = new List<TapTapBlocks>();
    }

    public List<TapTapBlocks> Blocks
    {
        get
        {
            return tapBlocks;
        }
    }

    public float CurrentAmount
    {
        get
        {
            return 0;
        }
    }

    public ModelInputStatus CurrentStatus{
        get{
            return status;
        }
    }

    public void Begin(PlayerCharacter owner)
    {
        this.owner = owner;
        tapBlocks.Clear();
        PrepareBlocks();
    }

    void PrepareBlocks()
    {
        int amount = owner.PlayerCore.CurrentConfig.TapTries;
        float timeToTap = owner.PlayerCore.CurrentConfig.TimeToTap;
        float maxSpeed = owner.PlayerCore.CurrentConfig.GetMaxSpeed();
        float minSpeed = owner.PlayerCore.CurrentConfig.GetMinSpeed();

        float goodTimingKoeff = owner.PlayerCore.CurrentConfig.GoodTapTiming;
        float perfectTimingKoeff = owner.PlayerCore.CurrentConfig.PerfectTapTiming;

        // This is a constant deceleration that takes the speed from max to min over timeToTap.
        // Each segment is therefore v0*t + a*t²/2, which equals (max+min)/2 * t.
        float accelaration = (minSpeed - maxSpeed) / timeToTap;
        float placeDistance = 0f;

        for (int i = 0; i < amount; ++i)
        {
            // Example: max 10, min 2, t 2 gives a = -4 and a segment of 20 - 8 = 12, or 9 after
            // the 0.75 factor. The targets then sit at 9, 18, 27 and so on.
            placeDistance += (maxSpeed * timeToTap + accelaration * Mathf.Pow(timeToTap, 2f) / 2f) * PlacementKoeff;
            // The zone widths scale only with the minimum speed, so every block gets the same
            // zones.
            float goodZone = goodTimingKoeff * minSpeed;
            float perfectZone = perfectTimingKoeff * minSpeed;


            TapTapBlocks block = new TapTapBlocks(placeDistance, goodZone, perfectZone);
            tapBlocks.Add(block);
        }

        blockIndex = 0;
        // If TapTries is 0, the list is empty and this indexing throws.
        nextBlock = tapBlocks[blockIndex];

    }

    /// <summary>
    /// Uses the same segment formula as PrepareBlocks but sums one extra segment. With the example
    /// values and 3 tries the result is 36, one segment past the last target.
    /// </summary>
    public float GetEstimatedDistance()
    {
        int amount = owner.PlayerCore.CurrentConfig.TapTries;
        float timeToTap = owner.PlayerCore.CurrentConfig.TimeToTap;
        float maxSpeed = owner.PlayerCore.CurrentConfig.GetMaxSpeed();
        float minSpeed = owner.PlayerCore.CurrentConfig.GetMinSpeed();


        float accelaration = (minSpeed - maxSpeed) / timeToTap;
        float placeDistance = 0f;

        for (int i = 0; i < amount + 1; ++i)
        {
            placeDistance += (maxSpeed * timeToTap + accelaration * Mathf.Pow(timeToTap, 2f) / 2f) * PlacementKoeff;
        }

        return placeDistance;
    }

    public float GetEstimatedDistance(int worldIdx, int segment)
    {
        Debug.Log("NOt implemente ");
        return 100;
    }

    public IObservable<Unit> OnDieSignalAsObservable()
    {
        return dieSignal;
    }

    public void Start()
    {
        
    }

    public void Stop()
    {
        
    }

    public void Update(float deltaTime)
    {
        if (nextBlock == null)
        {
            status.NormValue = 0;
            status.NormValueOverall = 0;
            status.State = ModelInputState.Normal;
            return;
        }

        // True while the owner is still before the current target, or exactly on it.
        if (owner.transform.position.z <= nextBlock.PlaceDistance)
        {
            float prevPlaceDistance = 0;
            if (blockIndex > 0)
            {
                prevPlaceDistance = tapBlocks[blockIndex-1].PlaceDistance;
            }

            float rdDistance = nextBlock.PlaceDistance - owner.transform.position.z;
            float estimatedDistance = nextBlock.PlaceDistance - prevPlaceDistance;

            // The fraction of the current segment already covered. Example: previous target 9,
            // next 18, z 13.5 gives rd 4.5, segment 9 and a value of 0.5. The value is negative
            // when z lies before the previous target.
            float normValue = ((estimatedDistance - rdDistance) / estimatedDistance);
            status.NormValue = normValue;
            status.NormValueOverall = normValue;
            status.State = ModelInputState.Normal;

            // The perfect zone is the innermost band before the target, and the good zone is the
            // band just outside it.
            if (rdDistance <= nextBlock.PerfectTapZone + nextBlock.GoodTapZone)
            {
               
                if (rdDistance <= nextBlock.PerfectTapZone)
                {

                    status.NormValue = 1f - Mathf.Clamp01(rdDistance / nextBlock.PerfectTapZone);
                    status.State = ModelInputState.Perfect;
                }
                else
                {
                    // Example: perfect 1, good 2, rd 2.5 is 1.5 into the good band, so NormValue =
                    // 1 - 1.5/2 = 0.25.
                    status.NormValue = 1f - Mathf.Clamp01((rdDistance - nextBlock.PerfectTapZone) / nextBlock.GoodTapZone);
                    status.State = ModelInputState.Good;
                }
            }

        }
        else if (blockIndex < (tapBlocks.Count-1))
        {
            blockIndex++;
            nextBlock = tapBlocks[blockIndex];
        }
        else
        {
            nextBlock = null;
        }
    }
}
