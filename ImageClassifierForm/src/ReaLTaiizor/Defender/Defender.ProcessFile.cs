/*
 * Sends one file to either video or image analysis; when no video analyzer is given, even
 * video-type files go to image analysis.
 */
namespace ReaLTaiizor.Defender;

using ONNXClassifier;
using ReaLTaiizor.Forms;

public partial class Defender : LostForm
{
    private async Task ProcessFileAsync(string file, int total, StreamingVideoAnalyzer? videoAnalyzer, dynamic imageAnalyzer, CancellationToken token)
    {
        if (videoAnalyzer != null && VideoFileTypes.IsSupported(file))
        {
            // A video-type file that fails this check is skipped entirely rather than falling
            // through to image analysis.
            if (await VideoAnalyzerHelper.IsValidMovieFile(file))
            {
                await this.ProcessSingleVideoAsync(file, total, videoAnalyzer, token);
            }
        }
        else {
            await ProcessSingleImageAsync(file, imageAnalyzer, token, total);
        }
    }
}
