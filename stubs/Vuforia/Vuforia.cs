// Stand-in for the AR SDK (not the SDK itself), in the global namespace as that SDK generation declares
// its types. It keeps the real bookkeeping: handlers hear that the tracker is up, the frame quality that
// the host reports while scanning and each new source; data sets hold, limit and destroy trackables; the
// host reports a built target found or lost through TrackableBehaviour.OnTrackerUpdate.
using System.Collections.Generic;
using UnityEngine;

public interface IUserDefinedTargetEventHandler
{
    void OnInitialized();
    void OnFrameQualityChanged(ImageTargetBuilder.FrameQuality frameQuality);
    void OnNewTrackableSource(TrackableSource trackableSource);
}

public interface ITrackableEventHandler
{
    void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public abstract class ImageTargetBuilder
{
    public enum FrameQuality { FRAME_QUALITY_NONE = -1, FRAME_QUALITY_LOW, FRAME_QUALITY_MEDIUM, FRAME_QUALITY_HIGH }
}

public class TrackableSource
{
    internal string name;
}

public class UserDefinedTargetBuildingBehaviour : MonoBehaviour
{
    /// <summary>The camera's frame quality, reported by the host.</summary>
    public ImageTargetBuilder.FrameQuality frameQuality = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;

    readonly List<IUserDefinedTargetEventHandler> handlers = new List<IUserDefinedTargetEventHandler>();
    ImageTargetBuilder.FrameQuality reported = ImageTargetBuilder.FrameQuality.FRAME_QUALITY_NONE;
    bool initialized;
    bool scanning;

    public void RegisterEventHandler(IUserDefinedTargetEventHandler handler)
    {
        handlers.Add(handler);
        if (initialized) handler.OnInitialized();
    }

    public void StartScanning() { scanning = true; }
    public void StopScanning() { scanning = false; }

    public void BuildNewTarget(string targetName, float sceenSizeWidth)
    {
        TrackableSource source = new TrackableSource { name = targetName };
        foreach (IUserDefinedTargetEventHandler h in handlers.ToArray()) h.OnNewTrackableSource(source);
    }

    void Update()
    {
        if (!initialized)
        {
            initialized = true;
            foreach (IUserDefinedTargetEventHandler h in handlers.ToArray()) h.OnInitialized();
        }
        if (scanning && frameQuality != reported)
        {
            reported = frameQuality;
            foreach (IUserDefinedTargetEventHandler h in handlers.ToArray()) h.OnFrameQualityChanged(reported);
        }
    }
}

public abstract class Tracker
{
    public enum Type { IMAGE_TRACKER }
}

public class TrackerManager
{
    public static readonly TrackerManager Instance = new TrackerManager();
    readonly ImageTracker imageTracker = new ImageTracker();

    public Tracker GetTracker(Tracker.Type type) { return type == Tracker.Type.IMAGE_TRACKER ? imageTracker : null; }
}

public class ImageTracker : Tracker
{
    readonly List<DataSet> dataSets = new List<DataSet>();

    public DataSet CreateDataSet()
    {
        DataSet ds = new DataSet();
        dataSets.Add(ds);
        return ds;
    }

    public bool ActivateDataSet(DataSet dataSet) { return true; }
    public bool DeactivateDataSet(DataSet dataSet) { return true; }
    public IEnumerable<DataSet> GetDataSets() { return dataSets.ToArray(); }
}

public class DataSet
{
    /// <summary>How many trackables a data set holds.</summary>
    const int TrackableLimit = 5;
    readonly List<Trackable> trackables = new List<Trackable>();

    public bool HasReachedTrackableLimit() { return trackables.Count >= TrackableLimit; }
    public IEnumerable<Trackable> GetTrackables() { return trackables.ToArray(); }

    /// <summary>The object's target behaviour tracks a new trackable named as the source was built.</summary>
    public TrackableBehaviour CreateTrackable(TrackableSource source, GameObject gameObject)
    {
        TrackableBehaviour behaviour = gameObject.GetComponent<TrackableBehaviour>();
        if (behaviour == null) behaviour = gameObject.AddComponent<ImageTargetBehaviour>();
        behaviour.TrackableName = source.name;
        trackables.Add(new Trackable { Name = source.name, behaviour = behaviour });
        return behaviour;
    }

    public bool Destroy(Trackable trackable, bool destroyGameObject)
    {
        if (!trackables.Remove(trackable)) return false;
        if (destroyGameObject) Object.Destroy(trackable.behaviour.gameObject);
        return true;
    }
}

public class Trackable
{
    public string Name { get; internal set; }
    internal TrackableBehaviour behaviour;
}

public class TrackableBehaviour : MonoBehaviour
{
    public enum Status { NOT_FOUND, DETECTED, TRACKED }

    public string TrackableName;
    readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
    Status status = Status.NOT_FOUND;

    public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

    /// <summary>The host reports the target found (TRACKED) or lost (NOT_FOUND).</summary>
    public void OnTrackerUpdate(Status newStatus)
    {
        Status previous = status;
        status = newStatus;
        foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(previous, newStatus);
    }
}

public class ImageTargetBehaviour : TrackableBehaviour
{
    public Vector2 GetSize() { return new Vector2(transform.localScale.x, transform.localScale.z); }
}
