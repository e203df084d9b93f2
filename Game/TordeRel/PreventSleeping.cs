namespace TordeRel
{
    // How many seconds the device is kept from going to sleep (0: it may sleep as usual). No
    // device sleeps here, so the value is only kept.
    public static class PreventSleeping
    {
        public static int duration { get; set; }
    }
}
