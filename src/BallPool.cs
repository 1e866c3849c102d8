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
