/*
 * Lists two basemap kinds: Esri is value 0 and CYTARIO is value 1.
 */
namespace SLDWebBlazor.Client.Dtos
{
    public enum BasemapType
    {
        Esri,
        CYTARIO
    }
}
