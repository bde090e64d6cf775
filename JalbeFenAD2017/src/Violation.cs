/*
 * Describes one violation by its position, type, hint text and level.
 */
namespace JalbeFen.Entity
{
    public class Violation
    {
        public int Where { get; set; }

        public int Type { get; set; }

        public string Hint { get; set; }

        public int Level { get; set; }
    }
}
