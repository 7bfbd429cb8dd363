/*
 * A content container that also exposes its Image.
 */
namespace Welletec.Reports;

public interface IImageContainer : IContentContainer
{
    Image Image { get; }
}
