namespace SLDWebBlazor.Client.Dtos
{
    /// <summary>
    /// A basemap choice of the map; saved with the user's settings.
    /// </summary>
    public class BasemapDto
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Group { get; set; }
        public BasemapType Type { get; set; }

        public BasemapDto(string name, string value, string group, BasemapType type)
        {
            Name = name;
            Value = value;
            Group = group;
            Type = type;
        }
    }
}
