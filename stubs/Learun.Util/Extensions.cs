namespace Learun.Util { public static partial class Extensions { } }
