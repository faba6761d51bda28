namespace Mai
{
    /// <summary>
    /// Smoothing settings for a followed point: the share of the remaining gap closed per second.
    /// </summary>
    public class Smoother
    {
        public float speed;

        public Smoother(float speed)
        {
            this.speed = speed;
        }
    }
}
