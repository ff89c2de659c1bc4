namespace ValnoRo.Core.Unit.Network.Models
{
    /// <summary>
    /// Use this as typesafe way to create enum https://stackoverflow.com/questions/424366/why-arent-c-sharp-enums-first-class-objects
    /// </summary>
    public class TypesafeEnum
    {
        public int Value { get; }

        public string Name { get; }

        /// <summary>
        /// The protected constructor means only derived types create instances. No equality is
        /// overridden, so instances compare by reference.
        /// </summary>
        protected TypesafeEnum(int value, string name)
        {
            this.Name = name;
            this.Value = value;
        }
    }
}
