/*
 * Carriageway kinds; zero, Undefined, is what an unset field holds.
 */
namespace SLDWebBlazor.Client.Utils;

public enum CarriageWay
{ 
    Undefined = 0,
    Primary = 1,
    Secondary = 2 
}
