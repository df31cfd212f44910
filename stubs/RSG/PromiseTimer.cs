// Stand-in for the RSG promise library: small working replacement written from its callers in src/.
// src only creates the timer and advances it each frame; nothing waits on it.
namespace RSG
{
    public class PromiseTimer
    {
        private float _time;

        public void Update(float deltaTime)
        {
            _time += deltaTime;
        }
    }
}
