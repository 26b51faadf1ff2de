/*
 * Holds the job fields of an AddRecognitionJob request and checks them: a non-blank user name and
 * three locations that must be absolute URIs, or merely non-blank strings when UseFilePaths is
 * true.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace TORDALOR.DMOManagement.Service.Protocol;

public class RecognitionJobData
{
    public string? UserName { get; set; }
    public string? AudioFileUrl { get; set; }
    public string? ResultUrl { get; set; }
    public string? StatusUrl { get; set; }
    public bool? UseFilePaths { get; set; }

    [MemberNotNullWhen(true, nameof(UserName), nameof(AudioFileUrl), nameof(ResultUrl), nameof(StatusUrl))]
    public bool IsValid()
    {
        return !string.IsNullOrWhiteSpace(UserName)
               && IsValidUrl(AudioFileUrl)
               && IsValidUrl(ResultUrl)
               && IsValidUrl(StatusUrl);
    }

    private bool IsValidUrl(string? value)
    {
        // A null UseFilePaths counts as false, so "audio.wav" is rejected unless file paths are
        // enabled.
        if (UseFilePaths ?? false)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        return Uri.TryCreate(value, UriKind.Absolute, out _);
    }
}
