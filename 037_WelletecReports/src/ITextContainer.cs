/*
 * A content container that also exposes its Text.
 */
namespace Welletec.Reports;

public interface ITextContainer : IContentContainer
{
    Text Text { get; }
}
