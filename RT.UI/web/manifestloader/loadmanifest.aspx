<%@ Page Language="C#" AutoEventWireup="true" Inherits="prirorel.RemoteTechWS.loader" %>
<!DOCTYPE html>
<html manifest="../application.manifest">
<head>
    <title>RemoteTech</title>
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <script type="text/javascript">
        // Once the browser has loaded (or checked) the offline cache, go on to returnUrl (a page
        // of this site) or to the calls.
        (function () {
            var target = '../calldetails/#/';
            var match = /[?&]returnUrl=([^&]*)/.exec(window.location.search);
            if (match) {
                var link = document.createElement('a');
                link.href = decodeURIComponent(match[1].replace(/\+/g, ' '));
                if (link.host === window.location.host) {
                    target = link.href;
                }
            }
            var done = false;
            function go() {
                if (!done) {
                    done = true;
                    window.location.replace(target);
                }
            }
            var cache = window.applicationCache;
            if (cache) {
                var events = ['cached', 'noupdate', 'updateready', 'obsolete', 'error'];
                for (var i = 0; i < events.length; i++) {
                    cache.addEventListener(events[i], go, false);
                }
            }
            window.addEventListener('load', function () {
                if (!cache || cache.status === 0) {
                    go();
                }
            }, false);
        })();
    </script>
</head>
<body>
    <rt:pTitlebar ID="PTitlebar1" runat="server" />
</body>
</html>
