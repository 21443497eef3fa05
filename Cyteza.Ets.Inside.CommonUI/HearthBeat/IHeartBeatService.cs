/*
 * Declares two liveness checks: one yields a bool, the other takes optional callbacks defaulting
 * to null.
 */
using System;
using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.HearthBeat
{
    public interface IHeartBeatService
    {
        Task<bool> CheckIsAliveAsync();

        Task CheckStatus(Action onAlive = null, Action onDead = null);
    }
}
