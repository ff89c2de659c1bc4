/*
 * Builds a web access code from six random digits followed by the barcode's remainder modulo
 * 10000; for example, random 42 and barcode 1234567 give "000042" then "4567".
 */
using System;
using System.Security.Cryptography;
using ValnoRo.Core.Common.Extensions;
using ValnoRo.Core.Unit.Orders.Services.Abstractions;

namespace ValnoRo.Core.Unit.Orders.Services.Implementatons
{
    public class WebAccessCodeService : IWebAccessCodeService
    {
        public string GetWebAccessCode(long barcode)
        {
            return $"{NextSixDigits():D6}{barcode % 10000}";
        }

        private static int NextSixDigits()
        {
            const uint range = 1000000;
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                uint value;
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                } while (value >= uint.MaxValue - uint.MaxValue % range);
                return (int)(value % range);
            }
        }
    }
}
