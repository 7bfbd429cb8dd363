/*
 * Checks a proposed password against the password settings in the server configuration: minimum
 * length, required character categories, how much it differs from the old password, and whether it
 * appears in the user's recent history. All checks run, and each failure adds its own error under
 * the "Password" key, so the caller gets every reason at once. Only the history check reads the
 * repository, which is why the method is asynchronous.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Welletec.Common.Web.Server.Cryptography;

namespace Welletec.Common.Web.Server;

internal class PasswordValidator : IPasswordValidator
{
    #region Constructors

    public PasswordValidator(ServerConfig serverConfig, IRepository repository)
    {
        _ServerConfig = serverConfig;
        _Repository = repository;
    }

    #endregion

    #region IPasswordValidator implementation

    public async Task<ModelStateDictionary> ValidateAsync(Guid userId, string password, string? oldPassword, CancellationToken cancellationToken)
    {
        //-1- Create ModelState dictionary.
        ModelStateDictionary result = new ModelStateDictionary();

        //-2- Build valid password requirements.
        PasswordsConfig passwordsConfig = _ServerConfig.Security.Passwords;

        //-3- Validating password's length.
        uint minLength = passwordsConfig.MinimumLength;
        // A minimum length of zero turns the length check off.
        if (minLength > 0 && password.Length < minLength)
            result.AddModelError("Password", string.Format(Resources.PasswordMustBe_CharactersLong, minLength));
        
        //-4- Validating that password matches required characters categories
        ValidateRequiredChars(password, passwordsConfig, result);
        
        //--5- Validating that password differs from older one.
        if (!string.IsNullOrEmpty(oldPassword) && passwordsConfig.MinChangedChars > 0
            && password.Length - oldPassword.Length < passwordsConfig.MinChangedChars)
        {
            // This comparison runs only when the new password is not at least MinChangedChars
            // longer than the old one, since a password that much longer already has enough new
            // characters. The changed count is the new length minus the longest common
            // subsequence. For example, with old "abcdef", new "abcxef" and MinChangedChars 2, the
            // subsequence is "abcef" (5), so 6 − 5 = 1 change and an error is added.
            int lcs = ComputeLcsLength(oldPassword, password);
            int changedChars = password.Length - lcs;
            if (changedChars < passwordsConfig.MinChangedChars)
                result.AddModelError("Password", string.Format(Resources.NewPasswordMustDifferFromTheCurrentOneByAtLeast_Characters, passwordsConfig.MinChangedChars));
        }
        
        //-6- Validating that password wasn't used recently.
        if (passwordsConfig.HistoryLength > 0)
            await ValidateHistoryAsync(userId, password, passwordsConfig, result, cancellationToken);
        
        return result;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Collects the display name of each required category the password lacks and reports them all
    /// in one error, joined by commas. Special means any character that is neither a letter nor a
    /// digit, so a space counts.
    /// </summary>
    private static void ValidateRequiredChars(string password, PasswordsConfig passwordsConfig, ModelStateDictionary result)
    {
        if (passwordsConfig.RequiredChars == PasswordCharsCategories.None)
            return;
        List<string> license = new List<string>();
        if (passwordsConfig.RequiredChars.HasFlag(PasswordCharsCategories.UpperCase))
        {
            if (!password.Any(char.IsUpper))
                license.Add(Resources.PasswordCategoryUpperCase);
        }
        if (passwordsConfig.RequiredChars.HasFlag(PasswordCharsCategories.LowerCase))
        {
            if (!password.Any(char.IsLower))
                license.Add(Resources.PasswordCategoryLowerCase);
        }
        if (passwordsConfig.RequiredChars.HasFlag(PasswordCharsCategories.Digits))
        {
            if (!password.Any(char.IsDigit))
                license.Add(Resources.PasswordCategoryDigits);
        }
        if (passwordsConfig.RequiredChars.HasFlag(PasswordCharsCategories.Special))
        {
            if (!password.Any(c => !char.IsLetterOrDigit(c)))
                license.Add(Resources.PasswordCategorySpecial);
        }
        if (license.Count > 0)
            result.AddModelError("Password", string.Format(Resources.PasswordMissingPasswordCharsCategories,
                string.Join(", ", license)));
    }

    /// <summary>
    /// Returns the length of the longest common subsequence using two rolling rows sized by the
    /// shorter string. The rows are swapped after each character, so previous always holds the last
    /// finished row, and index 0 stays 0 as the base case. For example, "abc" and "ac" give 2, and
    /// an empty string gives 0.
    /// </summary>
    private static int ComputeLcsLength(string first, string second)
    {
        if (first.Length < second.Length)
            (first, second) = (second, first);
        int n = second.Length;
        int[] previous = new int[n + 1];
        int[] current = new int[n + 1];
        
        foreach (char c in first)
        {
            for (int j = 1; j <= n; j++)
            {
                if (c == second[j - 1])
                    current[j] = previous[j - 1] + 1;
                else
                    current[j] = Math.Max(previous[j], current[j - 1]);
            }
            (previous, current) = (current, previous);
        }
        return previous[n];
    }

    /// <summary>
    /// Fetches the user's last HistoryLength stored hashes and hashes the new password with
    /// PasswordHashGenerator.Create. The password counts as reused only when that hash string
    /// equals a stored one exactly.
    /// </summary>
    private async Task ValidateHistoryAsync(Guid userId, string password, PasswordsConfig passwordsConfig, ModelStateDictionary result, CancellationToken cancellationToken)
    {
        List<string> passwordsHashes = await _Repository.PasswordsHistory.ReadLastAsync(userId, (int)passwordsConfig.HistoryLength, cancellationToken);
        string hash = PasswordHashGenerator.Create(password);
        if (passwordsHashes.Contains(hash))
            result.AddModelError("Password", Resources.PasswordWasUsedRecently);
    }
    #endregion
    
    #region Private fields

    private readonly ServerConfig _ServerConfig;
    private readonly IRepository _Repository;

    #endregion
}
