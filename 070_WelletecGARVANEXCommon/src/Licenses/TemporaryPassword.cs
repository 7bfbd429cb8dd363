/*
 * Builds and checks month-limited passwords bound to a client. GeneratePassword turns a date range
 * into two three-digit month offsets from a fixed base month, appends the client and encrypts the
 * text with SimpleCrypt. EncryptPassword decrypts it, matches the client suffix and rebuilds the
 * range. The constructor runs that check once and stores the result, while GetValid later re-tests
 * the stored dates against the current time.
 */
using Welletec.GARVANEX.Common.Crypt;
using System;

namespace Welletec.GARVANEX.Common.Licenses
{
    public class TemporaryPassword
    {
        public bool Valid { get; set; } = true;
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public bool Temporary { get; set; }
        public string NoValidMessage { get; private set; } = string.Empty;

        public string Client { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Valid, Temporary and both dates come from one EncryptPassword call; NoValidMessage stays
        /// empty unless that check failed.
        /// </summary>
        public TemporaryPassword(string password, string client = "")
        {
            Password = password;
            (bool Valid, bool Temporary, DateTime? StartDate, DateTime? FinishDate, string msg) decrypt = EncryptPassword(password, client);

            StartDate = decrypt.StartDate;
            FinishDate = decrypt.FinishDate;

            Valid = decrypt.Valid;
            Temporary = decrypt.Temporary;
            if (!Valid) NoValidMessage = decrypt.msg;
        }

        public static string GeneratePassword(string client, DateTime? BegDate, DateTime? EndDate)
        {
            string? password = "";
            DateTime? _BegDate;
            DateTime? _EndDate;
            // If either date is null, no password is built and the empty string is returned.
            if (BegDate != null && EndDate != null)
            {
                // Swapping reversed dates lets callers give the range in either order.
                if (EndDate < BegDate)
                {
                    _EndDate = BegDate;
                    _BegDate = EndDate;
                }
                else
                {
                    _BegDate = BegDate;
                    _EndDate = EndDate;
                }

                // Only year and month are kept, so the offsets count whole months.
                DateTime start = new DateTime(_BegDate.Value.Year, _BegDate.Value.Month, 1);
                DateTime end = new DateTime(_EndDate.Value.Year, _EndDate.Value.Month, 1);

                DateTime cwiGenj = new DateTime(2024, 6, 1);
                // Example: a start month 3 months after the base and an end month 14 months after
                // it give "003-014". That 7-character prefix holds only while both offsets stay
                // within 0 to 999.
                int _start = (start.Year - cwiGenj.Year) * 12 + start.Month - cwiGenj.Month;
                int _end = (end.Year - cwiGenj.Year) * 12 + end.Month - cwiGenj.Month;

                password = SimpleCrypt.Encrypt($"{_start:D3}-{_end:D3}" + client, true);

            }

            return password;
        }

        // - передача начала и конца срока временного 
        public static (bool Valid, bool Temporary, DateTime? StartDate, DateTime? FinishDate, string msg) EncryptPassword(string password, string client = "")
        {
            string MsgNoValidPassword = "Пароль неверный";

            // вероятная пустая строка, соответствующая 
            // обычному длительному паролю
            if (CommonFunc.JustCodePassword(password))
                return (true, false, null, null, "");

            (bool Valid, string Decrypted) decrypt = SimpleCrypt.Decrypt(password, "TemporaryPassword.EncryptPassword", true);
            if (!decrypt.Valid)
                return (false, false, null, null, MsgNoValidPassword);

            DateTime? start = null;
            DateTime? end = null;

            string? res = decrypt.Decrypted;

            // The decrypted text must be the 7-character offset prefix followed by exactly the
            // given client. Any other shape falls through to the invalid-password result.
            if (res.Length > 7 && !StringExtensions.Empty(client) && res.Substring(7) == client)
            {
                res = res.Substring(0, 7);

                string[] numbers = res.Split('-', StringSplitOptions.RemoveEmptyEntries);
                if (numbers.Length == 2 && int.TryParse(numbers[0], out int start1) && int.TryParse(numbers[1], out int end1))
                {
                    DateTime cwiGenj = new DateTime(2024, 6, 1);
                    start = cwiGenj.AddMonths(start1);
                    end = cwiGenj.AddMonths(end1);
                    // End becomes the last day of its month at 23:59: set to day 1, add a month,
                    // then step back a day. For a 30-day month that gives day 30.
                    end = new DateTime(end.Value.Year, end.Value.Month, 1, 23, 59, 0, 0);
                    end = end.Value.AddMonths(1);
                    end = end.Value.AddDays(-1);

                    string msg;
                    // A well-formed password outside its range still comes back with Temporary
                    // true and its dates, so the caller can show the expired period.
                    if ((DateTime.Now >= start) && (DateTime.Now <= end))
                    {
                        return (true, true, start, end, string.Empty);
                    }
                    else
                    {
                        msg = "Срок действия пароля истек ((( ";
                        return (false, true, start, end, msg);
                    }
                }
            }

            return (false, false, start, end, MsgNoValidPassword);
        }

        public bool GetValid()
        {
            // Null bounds pass, so a password without dates counts as valid here.
            if (StartDate != null && DateTime.Now < StartDate)
                return false;

            if (FinishDate != null && DateTime.Now > FinishDate)
                return false;

            return true;
        }

    }
}
