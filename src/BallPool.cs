using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Gems are reused: an inactive gem under the pool is free, and Ball.Reclaim deactivates it again.
/// </summary>
public class BallPool : MonoBehaviour
{
    public static BallPool Instance { get; private set; }

    [SerializeField] private Ball ballPrefab;

    private List<Ball> balls = new List<Ball>();

    /// <summary>
    /// Work handed over by finalizers, which run on the garbage collector's thread where engine
    /// objects must not be touched; Update runs it on the main thread.
    /// </summary>
    private static readonly ConcurrentQueue<Action> mainThreadWork = new ConcurrentQueue<Action>();

    public static void RunOnMainThread(Action work) => mainThreadWork.Enqueue(work);

    private void Update()
    {
        while (mainThreadWork.TryDequeue(out var work))
            work();
    }

    private void Awake()
    {
        Instance = this;
    }

    public void Initialize(int count)
    {
        for (int i = 0; i < count; i++)
            CreateBall();
    }

    public Ball Get()
    {
        var ball = balls.FirstOrDefault(b => !b.gameObject.activeSelf) ?? CreateBall();
        ball.gameObject.SetActive(true);
        return ball;
    }

    private Ball CreateBall()
    {
        var ball = Instantiate(ballPrefab, transform);
        ball.gameObject.SetActive(false);
        balls.Add(ball);
        return ball;
    }
}
