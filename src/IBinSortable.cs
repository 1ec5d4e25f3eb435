/// <summary>
/// Requires implementers to expose an integer bin that callers can read and reassign.
/// </summary>
public interface IBinSortable
{
    int bin { get; set; }
}
