/*
 * Extension helpers that follow a link or URI through an ISirenResolver, wait for the result and
 * wrap the Siren in a typed hypermedia object. Every overload funnels into the Uri-based Resolve,
 * which blocks the caller; CreateHypermediaObject then either returns the object with the
 * response's HTTP info attached or throws a ProblemException.
 */
using System;
using System.Net;
using ValvaTec.Common;

namespace ValvaTec.Hypermedia.WebAccess
{
    public static class HypermediaObjectResolver
    { 
        public static T Navigate<T>(this SirenFragments.Link link, ISirenResolver resolver, Func<Siren, T> createObject)
            where T:HypermediaObject
        {
            return Resolve(resolver, link, createObject);
        }
        public static T Resolve<T>(this Uri url, ISirenResolver resolver, Func<Siren, T> createObject)
            where T : HypermediaObject
        {
            return Resolve(resolver, url, createObject);
        }

        public static T Resolve<T>(ISirenResolver resolver, SirenFragments.Link link, Func<Siren,T> createObject) where T:HypermediaObject
        {
            return Resolve(resolver, link.HRef, createObject);
        }

        public static T Resolve<T>( ISirenResolver resolver, Uri url, Func<Siren, T> createObject) where T : HypermediaObject
        {
            var task = resolver.Resolve(url);
            // Blocks the calling thread until the download and parse finish.
            task.Wait();
            return CreateHypermediaObject(task.Result, createObject);
        }

        public static T CreateHypermediaObject<T>(QueryCommandResponse response, Func<Siren, T> createObject) where T : HypermediaObject
        {
            try
            {
                // A null Siren means the request failed and its Problem came from
                // ExecuteWebRequest; that Problem is thrown at the end.
                if (response.Siren != null)
                {
                    var hypermedia = createObject(response.Siren);
                    hypermedia.Info = response.Info;
                    return hypermedia;
                }
            }
            catch (Exception ex)
            {
                // An exception from the factory is reported as a 406 problem carrying the
                // exception message.
                response = new QueryCommandResponse
                {
                    Info = new HttpInfo {StatusCode = HttpStatusCode.NotAcceptable},
                    Problem = new Problem
                    {
                        Title  = "Unexpected Error processing Siren/Json",
                        Status = "406",
                        Detail = ex.Message
                    }
                };
                throw new ProblemException(response.Problem);
            }

            // Reached only when the response held no Siren.
            throw new ProblemException(response.Problem);
        }
    }
}
