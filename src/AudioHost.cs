/*
 * Exposes a token that is cancelled when this component's GameObject is destroyed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using System.Threading;

public sealed class AudioHost : MonoBehaviour
{
    public CancellationToken Token => this.GetCancellationTokenOnDestroy();
}
