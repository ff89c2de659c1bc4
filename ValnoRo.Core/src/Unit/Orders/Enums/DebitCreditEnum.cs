namespace ValnoRo.Core.Unit.Orders.Enums
{
    /// <summary>
    /// Тип проводки по счёту
    /// </summary>
    public enum DebitCreditEnum
    {
        /// <summary>
        /// Дебет
        /// </summary>
        Debit,
        /// <summary>
        /// Кредит
        /// </summary>
        Credit,
    }
}
