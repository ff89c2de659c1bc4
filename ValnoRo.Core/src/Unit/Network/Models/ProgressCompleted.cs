/*
 * Reports progress as half the value given, so 1.0 becomes 0.5.
 */
namespace ValnoRo.Core.Unit.Network.Models
{
    public class ProgressCompleted
    {
        public ProgressCompleted(double completed)
        {
            Completed = completed / 2;
        }

        public double Completed { get; private set; }
    }
}
