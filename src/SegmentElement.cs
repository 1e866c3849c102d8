/// <summary>
/// Base node for the intrusive doubly linked list; NullSegmentElement is a non-ball element, at
/// which ball walks stop.
/// </summary>
public abstract class SegmentElement
{
    public SegmentElement previous;
    public SegmentElement next;
}

public class NullSegmentElement : SegmentElement
{

}
