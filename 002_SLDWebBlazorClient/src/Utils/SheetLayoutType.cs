/*
 * Sheet orientation; Undefined is zero, the value before one is chosen.
 */
namespace SLDWebBlazor.Client.Utils;

public enum SheetLayoutType
{
    Undefined = 0,
    Landscape = 1,
    Portrait = 2
}
