// Plain stand-in for the Spine runtime: only the members this project calls.
namespace Spine
{
    /// <summary>An image that a slot can show, known by its name.</summary>
    public class Attachment
    {
        public string name;

        public Attachment(string name)
        {
            this.name = name;
        }
    }
}
