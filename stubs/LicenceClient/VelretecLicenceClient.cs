// Stand-in for the maker's licence client, which can't be had. It always refuses: no stored
// licence is ever found, and activation, free activation and validation all answer false, so the
// app runs as the free edition. No file, key or setting changes that.

/// <summary>A stored licence as the client reads it back.</summary>
public class SavedLicenceFull
{
    public LicenceResult? licenceResult { get; set; }
    public LocalLicence? localLicence { get; set; }
}

public class LicenceResult
{
    public string Edition { get; set; } = string.Empty;
}

public class LocalLicence
{
    public string LicenceKey { get; set; } = string.Empty;
}

public class VelretecLicenceClient
{
    public VelretecLicenceClient(string product, string version, bool useTestEnvironment)
    {
    }

    /// <summary>No stored licence is ever found.</summary>
    public SavedLicenceFull? ReadLocalLicence() => null;

    public Task<bool> ValidateAsync() => Task.FromResult(false);

    public Task<bool> ActivateAsync(string licenceKey) => Task.FromResult(false);

    public Task<bool> ActivateFreeAsync(string licenceKey, string productName, string product) => Task.FromResult(false);
}
