/*
 * Treats a missing response the same as a failed one.
 */
namespace UStreamAddIn.ApiBase
{
    public static class ResponseHelper
    {
        public static bool IsNullOrUnsuccessful(this IResponse response)
        {   return response == null || response.IsSuccessful == false;  }
    }
}
