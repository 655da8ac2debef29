/*
 * Keeps scene references to title, ranking, start and score UI objects in a singleton; a duplicate
 * instance destroys its own component in Awake.
 */
using UnityEngine;
using SolsaVex;

/// <summary>
/// UI関係の管理
/// </summary>
public class UIManager : SingletonBehaviour<UIManager>
{
    public GameObject startButtonObject;
    public GameObject rankingButtonObject;
    public GameObject titleButtonObject;
    public GameObject titleLabelObject;
    public GameObject scoreLabelObject;

    void Awake()
    {
        if (this != Instance)
        {
            Destroy(this);
            return;
        }
    }

    void Start()
    {
    }
}
