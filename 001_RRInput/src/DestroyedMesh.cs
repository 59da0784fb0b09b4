using BradaNo.Tools;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is the root script for a destroyed mesh. Make sure that this script is on a GameObject
/// that has a collider on it. This script requires that all children are <c>DestroyedMeshPiece</c>s.
/// The collider of this <c>GameObject</c> is enabled when the mesh is activated by a <c>DestructableComponent</c>.
/// </summary>
public class DestroyedMesh : MonoBehaviour, IResetable
{
    [HideInInspector]
    [SerializeField]
    List<DestroyedMeshPiece> pieces = new List<DestroyedMeshPiece>();


    #region Accessors
    public List<DestroyedMeshPiece> Pieces
    {
        get { return pieces; }
    }
    #endregion

    public void Activate(Vector3 impactorVelocity, Vector3 impactorPosition)
    {
        gameObject.SetActive(true);

        for(int i = 0; i < pieces.Count; i++)
        {
            DestroyedMeshPiece piece = pieces[i];
            piece.Activate(impactorVelocity, impactorPosition);
        }
    }

    #region IResetable Interface
    void IResetable.Reset()
    {
        gameObject.SetActive(false);

        for (int pieceI = 0; pieceI < pieces.Count; pieceI++)
        {
            pieces[pieceI].FakeDeactivate();
        }
    }
    #endregion
}
