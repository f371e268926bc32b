using UnityEngine;

public interface IInterractable
{
    MonoBehaviour GetMB();
    InterractableType interractale_type { get; }
}
