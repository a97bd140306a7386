/*
 * One label/value entry of the batch data table and the group it is listed under. The
 * parameterless constructor sets all three strings empty rather than null.
 */
namespace elvito
{
    public class SideListData
    {
        public string Description { get; set; }
        public string ValueText { get; set; }
        public string GroupName { get; set; }

        public SideListData()
        {
            this.Description = "";
            this.ValueText = "";
            this.GroupName = "";
        }
        public SideListData(string description, string valueText, string groupName)
        {
            this.Description = description;
            this.ValueText = valueText;
            this.GroupName = groupName;
        }
    }
}
