using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Permette di spostare le mie chiave dal bridge verso la un ente di gioco
/// (utile al runtime)
/// </summary>
public class hhelp {
    private ente _from;
    private ente _to;

    #region constructor
    /// <summary>
    /// Both ends start null and can be set later through From and To.
    /// </summary>
    public hhelp() {
        _from = null;
        _to = null;
    }
    public hhelp(ente from, ente to) {
        _from = from;
        _to = to;
    }
    #endregion
    #region accessor
    public ente From {
        get {
            return _from;
        } set {
            _from = value;
        }
    }
    public ente To {
        get {
            return _to;
        } set {
            _to = value;
        }
    }
    #endregion
    #region helper methods
    /// <summary>
    /// Either end may be left null; the result is equal to the two-argument constructor.
    /// </summary>
    public static hhelp Create(ente from = null, ente to = null) {
        hhelp h = new hhelp();
        h.From = from;
        h.To = to;
        return h;
    }
    #endregion
}
