/*
 * Holds captcha state for one id: play time, correct and failed answer counts, ban time, count and
 * period, and the last time interval with its shown total; every property is setter-only, so
 * values go in but cannot be read outside the class.
 */
using System;

namespace Game {
public class CaptchaData
{
    string id;
    public string Id { set { id = value; } }
    double playTime;
    public double PlayTime { set { playTime = value; } }
    int lifetimeCorrectAnswers;
    public int LifetimeCorrectAnswers { set { lifetimeCorrectAnswers = value; } }
    /// <summary>
    /// Stays DateTime.MinValue until BannedTime is set.
    /// </summary>
    DateTime bannedTime;
    public DateTime BannedTime { set { bannedTime = value; } }
    int numberOfTimesBanned;
    public int NumberOfTimesBanned { set { numberOfTimesBanned = value; } }
    long bannedPeriod;
    public long BannedPeriod { set { bannedPeriod = value; } }
    int failedAnswers;
    public int FailedAnswers { set { failedAnswers = value; } }
    long lastTimeInterval;
    public long LastTimeInterval { set { lastTimeInterval = value; } }
    int lastTimeIntervalTotalShown;
    public int LastTimeIntervalTotalShown { set { lastTimeIntervalTotalShown = value; } } 
}
}
