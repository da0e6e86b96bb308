/// <summary>
/// Raised by SROptions.OnPropertyChanged with the name of the changed property.
/// </summary>
public delegate void SROptionsPropertyChanged(object sender, string propertyName);
