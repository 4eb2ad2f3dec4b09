namespace GalviDex.Controls {
    /// <summary>
    /// A control that is told the name of the field it is bound to.
    /// </summary>
    public interface IBoundControl {
        string DataMember { set; }
    }
}
